/*
 * Four categories, valued 0 to 3 in declaration order.
 */
namespace Cerebro.Wisdom.Models{
public enum Category{
Default,
Alternate,
Extended,
Other
}
}
