/*
 * Three groups valued 0 to 2; Unset is the default zero.
 */
namespace Cerebro.Wisdom.Models{
public enum TestGroup{
Unset,
First,
Second
}
}
