/*
 * Checks that the EventDetail copy constructor copies only Name, Timestamp, Range, Peak, Floor,
 * Status and StdDeviation. It leaves the other numeric fields at zero and Measurements and Stats
 * null, and gives Children and Hosts new lists that hold the same element objects.
 */
using System;
using System.Collections.Generic;
using Cerebro.Wisdom;
using Cerebro.Wisdom.Models;
using Xunit;

public class CerebroTests
{
    [Fact]
    public void EventDetailCopyTakesTheListedFields()
    {
        var child = new EventDetail { Name = "child" };
        var source = new EventDetail
        {
            Name = "n", Timestamp = new DateTime(2021, 5, 6), Range = 1, Peak = 2, Floor = 3, Status = EventStatus.Secondary,
            StdDeviation = 4, LowerBound = 5, UpperBound = 6, MeanValue = 7, Priority = 8, Ceiling = 9, Midpoint = 10,
            Span = 11, Ratio = 12, Measurements = new List<Measurement> { new Measurement() },
            Children = new List<EventDetail> { child }, Hosts = new List<WisdomHost> { new WisdomHost() }, Stats = null
        };
        var copy = new EventDetail(source);
        Assert.Equal(("n", source.Timestamp, 1f, 2f, 3f, EventStatus.Secondary, 4f),
            (copy.Name, copy.Timestamp, copy.Range, copy.Peak, copy.Floor, copy.Status, copy.StdDeviation));
        // Every one of these fields is set to a non-zero value on the source, so all-zero results
        // show the constructor leaves them at their defaults; Priority compares as an int.
        Assert.Equal((0f, 0f, 0f, 0, 0f, 0f, 0f, 0f), (copy.LowerBound, copy.UpperBound, copy.MeanValue, copy.Priority, copy.Ceiling, copy.Midpoint, copy.Span, copy.Ratio));
        Assert.Null(copy.Measurements);
        Assert.Null(copy.Stats);
        // The lists are copied shallowly: each is a new list instance, but its single element is
        // the very object from the source.
        Assert.NotSame(source.Children, copy.Children);
        Assert.Same(child, Assert.Single(copy.Children));
        Assert.NotSame(source.Hosts, copy.Hosts);
        Assert.Same(source.Hosts[0], Assert.Single(copy.Hosts));
    }
}
