/*
 * Contract for the web API's data operations: traces and sessions, summaries, agents, settings
 * pages, comments, quality definitions, feedback and alert logs. Most members return a Task; a
 * few, such as the license, configuration and interface lists, return synchronously. The file also
 * declares KVPType, used by IKeyValueStore, and ListType, used by BuildTraceGraphRowsDTO.
 */
using Microsoft.AspNetCore.Mvc;
using ScreenService;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Cerebro.Wisdom;
using Cerebro.Wisdom.Models;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.PacketGenerator;
using SharedWebAPI.Controllers;
using SharedWebAPI.Models;
namespace SharedWebAPI.Services{
[Obfuscation(ApplyToMembers=true)]
public interface IWebDataService{
/// <summary>
/// The range is given by two DateTime values and the period in seconds as a double, so fractional
/// periods are allowed; includeJitter is passed through to the implementation.
/// </summary>
Task<DataPointBucketResult> DataPointBuckets(string targetId, DateTime startTime, DateTime endTime, double periodSeconds, bool includeJitter);
DisplaySettingsDTO GetDisplaySettings(string configId);
bool GetIsMagneto();
Task<TraceGraphRowsDTO> BuildTraceGraphRowsDTO(IRowUpdateRequest[] requests, string[] columnNames, ListType listType, string uniqueID);
ColumnDefDTO[] GetColumnDefs(string uniqueID);
Task TraceFinalHopOnly(string[] ids);
Task ReresolveHost(string ID);
Task UpdateHostValue(string ID, string key, string value);
/// <summary>
/// Defaults of optional parameters are bound from the declared type at compile time, so a call
/// through IWebDataService uses these null defaults whatever an implementation declares; the three
/// nullable arguments may be omitted.
/// </summary>
Task<string> CreateNewTrace(string targetName, string configId, double? traceInterval, long? agentId, byte? persistenceMode = null);
Task<string> ResetAndRestart(string sessionId);
Task ResetAndRestartForSummary(string[] sessionIds, string summaryId);
Task AddToSummary(string summaryId, string sessionId);
/// <summary>
/// The same compile-time rule applies: calls through this interface get this description default
/// and isSidekick false.
/// </summary>
Task<string> CreateSummary(string description = "", bool isSidekick = false);
Task<SentinelDTO[]> GetAgentsListWithDetails();
Task<ClientSentinelInfo> CreateAgent(string name, bool isTemplate, bool isSidekick = false);
Task DeleteAgent(string sentinelId, bool shouldUninstall);
Task ForceReconnect(string sentinelId);
Task<string> AgentDownloadLink(string agentId);
bool GetDisplayCloudConnectPage();
Task UpdateSentinel(string sentinelUniqueID, string newName, bool isTemplate);
Task<string> ParseAgentNameExample(string template);
Task SendFeedback(string feedback);
Task SendSupportTicket(string name, string email, string problemStatement, string webClientLog);
/// <summary>
/// Unlike SendSupportTicket it returns void, so callers cannot await it, and it takes a numeric
/// sentinelID where the other agent members take string ids.
/// </summary>
void RequestSentinelSupportTicket(long sentinelID, string name, string email, string problem, string log);
Task<WebSessionSnapshot[]> GetSessionsList(string[] filterSessionIds);
Task<long> GetSampleCountForSession(string sessionID, int pingServerId);
Task PerformSessionListCommand(SessionListCommand command);
string GetDefaultConfigID();
Task<ICollector> GetCollectorBySessionId(string sessionId);
Task<SummaryDTO> GetSummary(string summaryId);
ScreenDTO LoadSettingsPage(string screenName, string empty);
System.Collections.Generic.List<SettingsDTO> GetConfigurations();
Task<IScreenResponse> GetPage(string screenName, string requestParams, string workingState, string editableSettings);
Task<SummaryDTO> NewSummary(string name);
Task AddHostToSummary(string hostQuery, string summaryId);
Task RemoveHostFromSummary(string hostQuery, string summaryId);
Task RenameSummary(string summaryId, string newName);
Task CloseSummary(string id);
/// <summary>
/// Callers may omit the exclusion list; it then arrives as null.
/// </summary>
Task CloseSession(string webId, string[] excludeRemovalFromSummaryIdList = null);
Task UpdateConfigForCollector(string webId, string configId);
Task UpdateTraceIntervalForCollector(string webId, TimeSpan newTraceInterval);
Task<System.Collections.Generic.List<SummaryDTO>> GetSummaries();
string[] GetTraceHistory();
/// <summary>
/// A read-write flag; implementations keep its state between calls.
/// </summary>
bool UseLocalPingEngine{
get;
set;
}
ILicense GetLicense();
Task<string> GetSharePageForCollector(string sessionId);
Task<System.Collections.Generic.List<IPacketGenInfo>> GetPacketConfigs();
System.Collections.Generic.List<INetworkInterfaceData> GetNetworkInterfaces();
Task PauseCollector(string webId);
Task ResumeCollector(string webId);
Task<int> AddInsightFeedback(FeedbackSubmissionDTO newFeedback);
Task<int> AddSidekickFeedback(FeedbackSubmissionDTO newFeedback);
/// <summary>
/// Returns raw bytes for a session over a begin and end range with an int MaxSampleCount;
/// ImportPP2File takes a byte array with a summary id and returns a string.
/// </summary>
Task<byte[]> GetPP2Data(string sessionID, DateTime beginRange, DateTime endRange, int MaxSampleCount);
Task<string> ImportPP2File(string summaryId, byte[] file);
Task<DateTimeRange> GetWisdomDefaultTimeRange(string sessionId, double periodMinutes);
Task<WisdomInsight> RunTargetWisdomTests(TargetWisdomTestRequest request);
Task<CommentDTO> CreateComment(CommentDTO newComment);
Task DeleteComment(string sessionWebId, long commentId);
Task UpdateComment(CommentDTO updatedComment);
Task<System.Collections.Generic.IEnumerable<CommentDTO>> GetCommentsForSession(string sessionWebId, DateTime startDate, DateTime endDate);
/// <summary>
/// The globalSystemOnly flag appears on get, update and delete, but CreateQualityDef takes none.
/// </summary>
Task<System.Collections.Generic.IList<QualityDefDTO>> GetQualityDefs(bool globalSystemOnly);
Task<QualityDefDTO> GetQualityDef(int id, bool globalSystemOnly);
Task<QualityDefDTO> UpdateQualityDef(QualityDefDTO updatedDto, bool globalSystemOnly);
Task<QualityDefDTO> CreateQualityDef(QualityDefDTO newDto);
Task DeleteQualityDef(int id, bool globalSystemOnly);
/// <summary>
/// Each metric has its own method taking a float slider value and returning a
/// QualityMetricFactorDTO.
/// </summary>
Task<QualityMetricFactorDTO> GetLatencyMetricFactor(float slider);
Task<QualityMetricFactorDTO> GetJitterMetricFactor(float slider);
Task<QualityMetricFactorDTO> GetPacketLossMetricFactor(float slider);
/// <summary>
/// Entries use the nested AlertEventLogEntryDTO type of DataController; only entries after
/// dateAfterFilter are asked for.
/// </summary>
Task<System.Collections.Generic.List<DataController.AlertEventLogEntryDTO>> GetAlertEventLog(DateTime dateAfterFilter);
Task<bool> HasAnAlertConfigured();
}
/// <summary>
/// First argument of IKeyValueStore.GetValue and TrySetValue, valued Account 0, User 1,
/// AccountAndUser 2.
/// </summary>
[Obfuscation(ApplyToMembers=true)]
public enum KVPType{
Account,
User,
AccountAndUser
}
[Obfuscation(ApplyToMembers=true)]
public enum ListType{
Summary = 0,
Target,
LiveShare,
Agent
}
}
