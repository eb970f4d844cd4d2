/*
 * Seven levels, Level0 to Level6, each valued by its own digit.
 */
namespace Cerebro.Wisdom.Models{
public enum Level{
Level0,
Level1,
Level2,
Level3,
Level4,
Level5,
Level6
}
}
