/*
 * Async operations for the current account: login and logout, password change, two-factor
 * enrollment and disabling, and binding a SignalR HubCallerContext through UseHubContext, which
 * later calls may rely on.
 */
using Microsoft.AspNetCore.SignalR;
using System.Reflection;
using System.Threading.Tasks;
using Cerebro.Wisdom.Models;
using SharedWebAPI.Models;
namespace SharedWebAPI.Services{
[Obfuscation(ApplyToMembers=true)]
public interface IAccountService{
Task<ServiceUser> Login(LoginModel model);
Task<bool> Logout();
Task<ServiceUser> GetCurrentUser();
Task<bool> ChangePassword(string currentPassword, string newPassword);
Task UseHubContext(HubCallerContext context);
Task DisableTwoFactorAuthentication();
Task<TwoFactorVerificationResult> UseVerificationForTwoFactorEnrollment(string code);
Task<TwoFactorEnrollmentInfo> GetTwoFactorEnrollmentInformation();
}
}
