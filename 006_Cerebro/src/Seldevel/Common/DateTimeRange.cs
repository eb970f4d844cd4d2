/*
 * Declares IDateTimeRange and DateTimeRange, neither with members here.
 */
namespace Seldevel.Common{
public interface IDateTimeRange{
}
public class DateTimeRange : IDateTimeRange{
}
}
