/*
 * Declares three types in Cerebro.Wisdom.Models, none with members here.
 */
namespace Cerebro.Wisdom.Models{
public class RatingSample{
}
public class WisdomTestHopDetail{
}
public class TargetWisdomTestRequest{
}
}
