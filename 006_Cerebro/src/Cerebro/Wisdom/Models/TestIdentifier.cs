/*
 * States valued 0 to 3, then steps pinned at 51–52, 100, 200–210 and 300–304.
 */
namespace Cerebro.Wisdom.Models{
public enum TestIdentifier{
Initial,
Starting,
Running,
Stopping,
Step51 = 51,
Step52,
Step100 = 100,
Step200 = 200,
Step201,
Step202,
Step203,
Step204,
Step205,
Step206,
Step207,
Step208,
Step209,
Step210,
Step300 = 300,
Step301,
Step302,
Step303,
Step304
}
}
