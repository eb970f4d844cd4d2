/*
 * DataController holds only a nested, memberless AlertEventLogEntryDTO class.
 */
namespace SharedWebAPI.Controllers{
public class DataController{
public class AlertEventLogEntryDTO{
}
}
}
