/*
 * Defines the data carried by one test result and the nested models it points to. WisdomResult
 * groups identifying fields (TestID, TestCategory, titles, description lines, a link) with lists
 * of stats, hosts, segment groups, hop details, target events and service ratings. TargetEvent and
 * EventDetail form a tree: an event lists EventDetail objects, and each detail can hold child
 * details, hosts, stats and Measurement points. ServiceRating pairs summary figures with its
 * samples. Apart from the EventDetail copy constructor, every member only stores and returns a
 * value, so the references handed out are the live objects and lists.
 */
using System;
using System.Collections.Generic;
using Cerebro.Wisdom.Models;
using Cerebro.Wisdom;


namespace Cerebro.Wisdom {
    /// <summary>
    /// Each property is a bare field accessor: no value is checked, and list or array getters
    /// return the stored instance, so changes made through them show up for every holder of this
    /// result.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true)]
    public class WisdomResult {

      

         /// <summary>
         /// No constructor is declared, so every list and string field here stays null until a
         /// caller sets it, and code reading a result must null-check them.
         /// </summary>
         TestIdentifier         _TestID;
        string                  _TestTitle;
        TestGroup               _TestCategory;
        string                  _Title;
        /// <summary>
        /// Description is kept as separate lines; the getter hands back the same array, so writing
        /// into an element alters this result.
        /// </summary>
        string[]                _Description;
        string                  _ReadMoreUrl;
        List<WisdomStat>        _Stats;
        WisdomResultEnum        _ResultEnum;
        List<WisdomHost>        _WisdomHosts;
        /// <summary>
        /// Each entry is a WisdomSegments group, which is a title plus its own list of
        /// WisdomSegment entries, each pairing a time range with stats.
        /// </summary>
        List<WisdomSegments>    _WisdomSegments;
        List<WisdomTestHopDetail> _HopDetails;
        /// <summary>
        /// TargetEvents and ServiceRatings use the types from the Models namespace below, whose own
        /// nested lists are likewise null until set.
        /// </summary>
        List<TargetEvent>       _TargetEvents;
        List<ServiceRating>     _ServiceRatings;

        public TestIdentifier TestID {
            get {
                return _TestID;
            }

            set {
                _TestID = value;
            }
        }

        public string TestTitle {
            get {
                return _TestTitle;
            }

            set {
                _TestTitle = value;
            }
        }

        public TestGroup TestCategory {
            get {
                return _TestCategory;
            }

            set {
                _TestCategory = value;
            }
        }

        public string Title {
            get {
                return _Title;
            }

            set {
                _Title = value;
            }
        }


        public string[] Description {
            get {
                return _Description;
            }

            set {
                _Description = value;
            }
        }

        public string ReadMoreUrl {
            get {
                return _ReadMoreUrl;
            }

            set {
                _ReadMoreUrl = value;
            }
        }

        public List<WisdomStat> Stats {
            get {
                return _Stats;
            }

            set {
                _Stats = value;
            }
        }

        public WisdomResultEnum ResultEnum {
            get {
                return _ResultEnum;
            }

            set {
                _ResultEnum = value;
            }
        }

        public List<WisdomHost> WisdomHosts {
            get {
                return _WisdomHosts;
            }

            set {
                _WisdomHosts = value;
            }
        }

        public List<WisdomSegments> WisdomSegments {
            get {
                return _WisdomSegments;
            }

            set {
                _WisdomSegments = value;
            }
        }

        public List<WisdomTestHopDetail> HopDetails {
            get {
                return _HopDetails;
            }

            set {
                _HopDetails = value;
            }
        }

        public List<TargetEvent> TargetEvents {
            get {
                return _TargetEvents;
            }

            set {
                _TargetEvents = value;
            }
        }

        public List<ServiceRating> ServiceRatings {
            get {
                return _ServiceRatings;
            }

            set {
                _ServiceRatings = value;
            }
        }
    }
}


namespace Cerebro.Wisdom.Models {

    /// <summary>
    /// Keeps Average, Minimum, Maximum and Median as stored floats beside Samples; nothing here
    /// derives them from the samples, so whoever fills Samples must also set the summary values to
    /// match.
    /// </summary>
    public class ServiceRating {

        /// <summary>
        /// Rank is a plain int with no range check and is 0 when unset.
        /// </summary>
        int     _Rank;
        string  _Label;
        float   _Average;
        float   _Minimum;
        float   _Maximum;
        float   _Median;
        List<RatingSample> _Samples;

        public int Rank {
            get {
                return _Rank;
            }

            set {
                _Rank = value;
            }
        }

        public string Label {
            get {
                return _Label;
            }

            set {
                _Label = value;
            }
        }

        public float Average {
            get {
                return _Average;
            }

            set {
                _Average = value;
            }
        }

        public float Minimum {
            get {
                return _Minimum;
            }

            set {
                _Minimum = value;
            }
        }

        public float Maximum {
            get {
                return _Maximum;
            }

            set {
                _Maximum = value;
            }
        }

        public float Median {
            get {
                return _Median;
            }

            set {
                _Median = value;
            }
        }

        public List<RatingSample> Samples {
            get {
                return _Samples;
            }

            set {
                _Samples = value;
            }
        }
    }

    /// <summary>
    /// Details and Related are independent lists of the same EventDetail type; nothing prevents one
    /// detail object from appearing in both, and then a change to it shows in each.
    /// </summary>
    public class TargetEvent {
        string  _Name;
        /// <summary>
        /// Sequence and Score default to 0, and nothing in this class orders events by Sequence.
        /// </summary>
        int     _Sequence;
        double  _Score;
        List<EventDetail> _Details;
        List<EventDetail> _Related;


        public string Name {
            get {
                return _Name;
            }

            set {
                _Name = value;
            }
        }

        public int Sequence {
            get {
                return _Sequence;
            }

            set {
                _Sequence = value;
            }
        }

        public double Score {
            get {
                return _Score;
            }

            set {
                _Score = value;
            }
        }

        public List<EventDetail> Details {
            get {
                return _Details;
            }

            set {
                _Details = value;
            }
        }

        public List<EventDetail> Related {
            get {
                return _Related;
            }

            set {
                _Related = value;
            }
        }
    }

    /// <summary>
    /// One numbered data point; Index is stored as given and is not tied to its position in an
    /// EventDetail's Measurements list.
    /// </summary>
    public class Measurement {
        int     _Index;
        float   _Value;

        public int Index {
            get {
                return _Index;
            }

            set {
                _Index = value;
            }
        }

        public float Value {
            get {
                return _Value;
            }

            set {
                _Value = value;
            }
        }
    }

    /// <summary>
    /// A node of the event tree: Children holds nested details of the same type, and the float
    /// fields are stored figures that nothing in this class computes or keeps consistent with
    /// Measurements.
    /// </summary>
    public class EventDetail {
        string      _Name;
        List<EventDetail> _Children;
        float       _LowerBound;
        float       _UpperBound;
        float       _MeanValue;
        List<Measurement> _Measurements;
        /// <summary>
        /// When unset, Timestamp is default(DateTime), which is DateTime.MinValue.
        /// </summary>
        DateTime    _Timestamp;
        float       _Range;
        float       _StdDeviation;
        float       _Peak;
        float       _Floor;
        int         _Priority;
        /// <summary>
        /// Ceiling, Midpoint, Span and Ratio are independent stored values; for example, setting
        /// Floor to 2 and Ceiling to 8 leaves Midpoint and Span unchanged at whatever they held.
        /// </summary>
        float       _Ceiling;
        float       _Midpoint;
        float       _Span;
        float       _Ratio;
        List<WisdomHost> _Hosts;
        List<WisdomStat> _Stats;
        EventStatus _Status;

        /// <summary>
        /// Leaves every field at its default: lists null, floats 0, Timestamp at DateTime.MinValue.
        /// </summary>
        public EventDetail() {
        }

        /// <summary>
        /// Copies only Name, Timestamp, Range, Peak, Floor, Status, StdDeviation and the Children,
        /// Hosts and Stats lists; LowerBound, UpperBound, MeanValue, Measurements, Priority,
        /// Ceiling, Midpoint, Span and Ratio keep their defaults in the copy. A null source throws
        /// NullReferenceException on the first read.
        /// </summary>
        public EventDetail(EventDetail source) {
            Name = source.Name;
            Timestamp = source.Timestamp;
            Range = source.Range;
            Peak = source.Peak;
            Floor = source.Floor;
            Status = source.Status;
            StdDeviation = source.StdDeviation;
            // Each list is rebuilt with new List<T>(collection), so adding or removing items in
            // the copy leaves the source's list alone, but the element objects are shared: editing
            // a child EventDetail through the copy also changes it in the source. A null list
            // stays null.
            if (source.Children != null) {
                Children = new List<EventDetail>(source.Children);
            }
            if (source.Hosts != null) {
                Hosts = new List<WisdomHost>(source.Hosts);
            }
            if (source.Stats != null) {
                Stats = new List<WisdomStat>(source.Stats);
            }
        }

        public string Name {
            get {
                return _Name;
            }

            set {
                _Name = value;
            }
        }

        public List<EventDetail> Children {
            get {
                return _Children;
            }

            set {
                _Children = value;
            }
        }

        public float LowerBound {
            get {
                return _LowerBound;
            }

            set {
                _LowerBound = value;
            }
        }

        public float UpperBound {
            get {
                return _UpperBound;
            }

            set {
                _UpperBound = value;
            }
        }

        public float MeanValue {
            get {
                return _MeanValue;
            }

            set {
                _MeanValue = value;
            }
        }

        /// <summary>
        /// Measurements is not carried over by the copy constructor, so a copied detail has a null
        /// Measurements list.
        /// </summary>
        public List<Measurement> Measurements {
            get {
                return _Measurements;
            }

            set {
                _Measurements = value;
            }
        }

        public DateTime Timestamp {
            get {
                return _Timestamp;
            }

            set {
                _Timestamp = value;
            }
        }

        public float Range {
            get {
                return _Range;
            }

            set {
                _Range = value;
            }
        }

        public float StdDeviation {
            get {
                return _StdDeviation;
            }

            set {
                _StdDeviation = value;
            }
        }

        public float Peak {
            get {
                return _Peak;
            }

            set {
                _Peak = value;
            }
        }

        public float Floor {
            get {
                return _Floor;
            }

            set {
                _Floor = value;
            }
        }

        public int Priority {
            get {
                return _Priority;
            }

            set {
                _Priority = value;
            }
        }

        public float Ceiling {
            get {
                return _Ceiling;
            }

            set {
                _Ceiling = value;
            }
        }

        public float Midpoint {
            get {
                return _Midpoint;
            }

            set {
                _Midpoint = value;
            }
        }

        public float Span {
            get {
                return _Span;
            }

            set {
                _Span = value;
            }
        }

        public float Ratio {
            get {
                return _Ratio;
            }

            set {
                _Ratio = value;
            }
        }

        public List<WisdomHost> Hosts {
            get {
                return _Hosts;
            }

            set {
                _Hosts = value;
            }
        }

        public List<WisdomStat> Stats {
            get {
                return _Stats;
            }

            set {
                _Stats = value;
            }
        }

        public EventStatus Status {
            get {
                return _Status;
            }

            set {
                _Status = value;
            }
        }
    }
}
