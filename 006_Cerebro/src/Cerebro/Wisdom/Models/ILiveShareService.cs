/*
 * Async operations on live-share links and their history: lookup by id or owner, update, attach,
 * save, revoke and adding history entries; BuildLiveShareUrl alone is synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedWebAPI.Models;
namespace Cerebro.Wisdom.Models{
public interface ILiveShareService{
Task<IEnumerable<LiveShareLink>> GetAllLiveShareLinks();
Task<IEnumerable<LiveShareLink>> GetLiveShareLinksFor(string ownerId);
Task<LiveShareLink[]> ListLiveShareLinks(string id);
Task<LiveShareLink> GetLiveShareLink(string id);
Task<LiveShareLink> UpdateLiveShareLink(string id, LiveShareLink link);
/// <summary>
/// Takes the link before the id, the reverse of UpdateLiveShareLink; the types differ, so swapped
/// arguments fail to compile.
/// </summary>
Task<LiveShareLink> AttachLiveShareLink(LiveShareLink link, string id);
Task<LiveShareLink> SaveLiveShareLink(LiveShareLink link);
Task<LiveShareLink> RevokeLiveShareLink(string id);
Task<LiveShareHistory> AddLiveShareHistory(LiveShareHistory history);
Task<IEnumerable<LiveShareHistory>> GetLiveShareHistory(string id);
string BuildLiveShareUrl(LiveShareLink link);
}
}
