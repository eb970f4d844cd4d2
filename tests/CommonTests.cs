/*
 * Exercises the shared utilities through their public calls. It covers GUID encoding, time-span
 * parsing and display, a task pool with a concurrency limit, type-coded binary reads and writes,
 * helpers that forward a task's outcome, and the replaceable clock, random id and HTTP client
 * factory. The clock and client factory are process-wide, so the last test restores both before it
 * ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Seldevel.Utils;
using Utils;
using Xunit;

public class CommonTests
{
    [Fact]
    public void GuidCodecRoundTripsAndRejectsBadInput()
    {
        var guid = Guid.NewGuid().ToString();
        var encoded = GuidCodec.EncodeGuid(guid);
        // The test fixes the encoded length at 26 characters for any GUID.
        Assert.Equal(26, encoded.Length);
        Assert.Equal(guid, GuidCodec.DecodeToGuid(encoded));
        // A truncated code does not throw; DecodeToGuid returns the literal "Wrong" instead.
        Assert.Equal("Wrong", GuidCodec.DecodeToGuid(encoded.Substring(0, 20)));
        Assert.Throws<FormatException>(() => GuidCodec.DecodeToGuid("0o1"));
        // A bad GUID on encode is wrapped in a plain Exception whose message names the input, with
        // the parse failure kept as the inner exception.
        var ex = Assert.Throws<Exception>(() => GuidCodec.EncodeGuid("not-a-guid"));
        Assert.Equal("not-a-guid was an invalid GUID", ex.Message);
        Assert.IsType<FormatException>(ex.InnerException);
    }

    [Fact]
    public void TimeSpansParseAndDisplay()
    {
        // The suffixes m, h and d select the unit, and spaces around the number and the unit are
        // accepted.
        Assert.Equal(TimeSpan.FromMinutes(90), TimeSpanParser.TimeSpanFromString("90m"));
        Assert.Equal(TimeSpan.FromHours(2), TimeSpanParser.TimeSpanFromString(" 2 h"));
        // A comma is read as the decimal separator, so "1,5d" means one and a half days.
        Assert.Equal(TimeSpan.FromDays(1.5), TimeSpanParser.TimeSpanFromString("1,5d"));
        // A bare number with no suffix is taken as seconds, and an empty string gives zero.
        Assert.Equal(TimeSpan.FromSeconds(45), TimeSpanParser.TimeSpanFromString("45"));
        Assert.Equal(TimeSpan.Zero, TimeSpanParser.TimeSpanFromString(""));
        Assert.Equal("90 minutes", TimeSpan.FromMinutes(90).ToDisplayString());
        // Two days are still shown in hours, while three days switch to days.
        Assert.Equal("48 hours", TimeSpanParser.TimeSpanToDisplay(TimeSpan.FromDays(2)));
        Assert.Equal("3 days", TimeSpanParser.TimeSpanToDisplay(TimeSpan.FromDays(3)));
        Assert.Equal("1 second", TimeSpanParser.SecondsToDisplay(1));
        // With the extra flag set, 121 seconds shows as "2 minutes" and the leftover second is
        // dropped.
        Assert.Equal("2 minutes", TimeSpanParser.TimeSpanToDisplay(TimeSpan.FromSeconds(121), true));
        Assert.Equal(string.Empty, TimeSpanParser.TimeSpanToDisplay(TimeSpan.Zero));
    }

    [Fact]
    public async Task TaskThreadPoolRunsAllWithinItsLimit()
    {
        // The running count is shared by all the work items, and most records the highest count
        // seen at any moment.
        int running = 0, most = 0;
        using (var pool = new TaskThreadPool("test", 2))
        {
            var tasks = Enumerable.Range(0, 6).Select(i => pool.Enqueue(() =>
            {
                var now = Interlocked.Increment(ref running);
                // The lock makes reading and raising the maximum one step, so two items cannot
                // overwrite each other's higher value.
                lock (this) most = Math.Max(most, now);
                // The sleep keeps items overlapping, so a pool that ignored its limit of 2 would
                // push the count above 2.
                Thread.Sleep(50);
                Interlocked.Decrement(ref running);
                return i * i;
            })).ToArray();
            var results = await Task.WhenAll(tasks).WaitAsync(TimeSpan.FromSeconds(10));
            // Results come back in the order the items were enqueued, whatever order they ran in:
            // 0, 1, 4, 9, 16, 25 are the squares of 0 to 5.
            Assert.Equal(new[] { 0, 1, 4, 9, 16, 25 }, results);
        }
        Assert.InRange(most, 1, 2);
    }

    [Fact]
    public void TypedValuesRoundTripByTypeCode()
    {
        // There is one value for each supported type, and each must come back equal and of the
        // same type.
        var values = new object[] { true, (byte)1, 'c', 1.5m, 2.5, (short)-3, 4, 5L, (sbyte)-6, 7.5f, "text", (ushort)8, 9u, 10ul };
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        foreach (var value in values)
            writer.WriteValue(value);
        // The stream is rewound so the reader starts at the first value written.
        stream.Position = 0;
        var reader = new BinaryReader(stream);
        foreach (var value in values)
        {
            Assert.Equal(value.GetType(), value.GetTypeCodeOf().GetTypeFromCode());
            // ReadValue is told the type code, so values are read back in the order and with the
            // codes they were written.
            Assert.Equal(value, reader.ReadValue(value.GetTypeCodeOf()));
        }
        // DateTime, like DBNull below, has no mapping in either direction and is rejected with
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => writer.WriteValue(DateTime.Now));
        Assert.Throws<ArgumentException>(() => reader.ReadValue(TypeCode.DateTime));
        Assert.Throws<ArgumentException>(() => TypeCode.DBNull.GetTypeFromCode());
    }

    [Fact]
    public async Task TaskHelpersPassOutcomesOn()
    {
        var result = new TaskCompletionSource<int>();
        Task.FromResult(5).PropagateTo(result);
        Assert.Equal(5, await result.Task);

        var fault = new TaskCompletionSource<int>();
        Task.FromException<int>(new InvalidOperationException("x")).PropagateTo(fault);
        await Assert.ThrowsAsync<InvalidOperationException>(() => fault.Task);

        var cancelled = new TaskCompletionSource<string>();
        ((Task)Task.FromCanceled<string>(new CancellationToken(true))).PropagateTo(cancelled);
        await Assert.ThrowsAsync<TaskCanceledException>(() => cancelled.Task);

        var untyped = new TaskCompletionSource<string>();
        ((Task)Task.FromResult("y")).PropagateTo(untyped);
        Assert.Equal("y", await untyped.Task);
        var mismatched = new TaskCompletionSource<string>();
        ((Task)Task.FromResult(7)).PropagateTo(mismatched);
        // Through the untyped overload, a result whose type does not match the target source
        // completes it with null instead of failing.
        Assert.Null(await mismatched.Task);

        var reported = new TaskCompletionSource<Exception>();
        Task.FromException(new ArgumentException("z")).OnFaulted(e => reported.SetResult(e));
        Assert.IsType<ArgumentException>(await reported.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        Exception seen = null;
        // The task returned by OnFaulted completes with the default value 0 instead of rethrowing,
        // after handing the exception to the callback.
        Assert.Equal(0, await Task.FromException<int>(new ArgumentException("w")).OnFaulted(e => seen = e));
        Assert.Equal("w", seen.Message);
    }

    /// <summary>
    /// Records the user agent it was asked for, so the test can check the provider passed it
    /// through.
    /// </summary>
    class Factory : Common.IHttpClientFactory
    {
        public string UserAgent;
        public HttpClient CreateClient(string userAgent)
        {
            UserAgent = userAgent;
            return new HttpClient();
        }
    }

    [Fact]
    public void ClockIdsAndClientProvider()
    {
        var fixedTime = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        // Clock.Set swaps the time source for a delegate, and Reset returns it to the real clock.
        Clock.Set(() => fixedTime);
        Assert.Equal(fixedTime, Clock.UtcNow);
        Clock.Reset();
        Assert.True(Clock.UtcNow - DateTime.UtcNow < TimeSpan.FromMinutes(1));

        var id = RandomIdGenerator.CreateId();
        Assert.Equal(17, id.Length);
        // Ids are 17 characters long and drawn only from this alphabet.
        Assert.All(id, c => Assert.Contains(c, "3456789abcdefghijklmnpqrstuvwxyz"));
        Assert.NotEqual(id, RandomIdGenerator.CreateId());

        var factory = new Factory();
        HttpClientProvider.Register(factory);
        try
        {
            Assert.NotNull(HttpClientProvider.CreateClient("agent/1"));
            Assert.Equal("agent/1", factory.UserAgent);
        }
        finally
        {
            // The default factory is registered again even if an assertion fails, since the
            // registration is global.
            HttpClientProvider.Register(new DefaultHttpClientFactory());
        }
    }
}
