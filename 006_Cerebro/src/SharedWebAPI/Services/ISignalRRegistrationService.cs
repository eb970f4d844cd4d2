/*
 * Register and Unregister pairs that tie a SignalR connection id to comments, summary trace hops,
 * new samples, wisdom or an incident, each keyed by a second id string, plus connect and
 * disconnect hooks.
 */
using Microsoft.AspNetCore.SignalR;
using System;
using System.Reflection;
using System.Threading.Tasks;
namespace SharedWebAPI.Services{
[Obfuscation(ApplyToMembers=true)]
public interface ISignalRRegistrationService{
Task RegisterForComments(string connectionId, string webSessionId);
Task RegisterToSummaryTraceHops(string connectionId, string webSummaryId);
Task RegisterForNewSamples(string connectionId, string session_host_id);
Task UnregisterForComments(string connectionId, string webSessionId);
Task UnregisterForSummaryTraceHops(string connectionId, string summaryId);
Task UnregisterForNewSamples(string connectionId, string sessionId);
Task RegisterForWisdom(string connectionId, string session_host_ID);
Task UnregisterForWisdom(string connectionId, string session_host_ID);
Task RegisterForIncident(string connectionId, string incidentId);
Task UnregisterForIncident(string connectionId, string incidentId);
/// <summary>
/// The connect and disconnect hooks take the whole HubCallerContext rather than a connection id
/// string, unlike the other members.
/// </summary>
Task OnConnectedAsync(HubCallerContext context);
Task OnDisconnectedAsync(HubCallerContext context, Exception ex);
}
}
