/*
 * Declares the web API's model types, among them login, two-factor, live-share, sentinel, summary
 * and settings types, plus IRowUpdateRequest. None has members here, so none carries data.
 */
namespace SharedWebAPI.Models{
public class ServiceUser{
}
public class LoginModel{
}
public class TwoFactorVerificationResult{
}
public class TwoFactorEnrollmentInfo{
}
public class WebChanges{
}
public class PacketGenInfoDTO{
}
public class NetworkInterfaceDataDTO{
}
public class LiveShareLink{
}
public class LiveShareHistory{
}
public class DataPointBucketResult{
}
public class DisplaySettingsDTO{
}
public class TraceGraphRowsDTO{
}
public class ColumnDefDTO{
}
public class SentinelDTO{
}
public class ClientSentinelInfo{
}
public class WebSessionSnapshot{
}
public class SessionListCommand{
}
public class SummaryDTO{
}
public class SettingsDTO{
}
public class FeedbackSubmissionDTO{
}
public class CommentDTO{
}
public class QualityDefDTO{
}
public class QualityMetricFactorDTO{
}
public interface IRowUpdateRequest{
}
}
