/*
 * Three event states valued 0 to 2; None is the default zero.
 */
namespace Cerebro.Wisdom.Models{
public enum EventStatus{
None,
Primary,
Secondary
}
}
