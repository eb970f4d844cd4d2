/*
 * Defines the plain data holders a result uses for time segments, statistics and hosts.
 * WisdomSegments names a list of WisdomSegment entries, each pairing a time range with WisdomStat
 * values, and WisdomHost records one host with a hop number and flags. All members only store and
 * return values.
 */
using System.Collections.Generic;
using Seldevel.Common;


namespace Cerebro.Wisdom {
    /// <summary>
    /// Title and Segments start null; the getter returns the live list, so callers adding segments
    /// change this group for every holder.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true)]
    public class WisdomSegments {

        

        string                  _Title;
        List<WisdomSegment>     _Segments;

        public string Title {
            get {
                return _Title;
            }

            set {
                _Title = value;
            }
        }

        public List<WisdomSegment> Segments {
            get {
                return _Segments;
            }

            set {
                _Segments = value;
            }
        }
    }


    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true)]
    public class WisdomSegment {

        /// <summary>
        /// Typed as the IDateTimeRange interface from Seldevel.Common, so any implementation can be
        /// assigned; it is null until set.
        /// </summary>
        IDateTimeRange _TimeRange;
        List<WisdomStat> _Stats;

        public IDateTimeRange TimeRange {
            get {
                return _TimeRange;
            }

            set {
                _TimeRange = value;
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
    }

    /// <summary>
    /// Value is a float with Measure as a free-text companion; Important defaults to false and
    /// nothing in this class sets it.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true)]
    public class WisdomStat {
        string  _Key;
        string  _Name;
        float   _Value;
        string  _Measure;
        bool    _Important;

        public string Key {
            get {
                return _Key;
            }

            set {
                _Key = value;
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

        public float Value {
            get {
                return _Value;
            }

            set {
                _Value = value;
            }
        }

        public string Measure {
            get {
                return _Measure;
            }

            set {
                _Measure = value;
            }
        }

        public bool Important {
            get {
                return _Important;
            }

            set {
                _Important = value;
            }
        }
    }

    /// <summary>
    /// Name, UniqueID and HostID are stored independently; nothing checks that they agree or are
    /// unique across hosts.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true)]
    public class WisdomHost {

        string _Name;
        /// <summary>
        /// HopNumber is 0 when unset.
        /// </summary>
        int _HopNumber;
        string _UniqueID;
        /// <summary>
        /// Both flags default to false and are set separately, so a host can carry either, both or
        /// neither.
        /// </summary>
        bool _RedHerringPacketLoss;
        bool _RedHerringLatency;
        /// <summary>
        /// A double stored as given; this class does not compute it and applies no range check.
        /// </summary>
        double _PearsonScore;
        int _HostID;

        public string Name {
            get {
                return _Name;
            }

            set {
                _Name = value;
            }
        }

        public int HopNumber {
            get {
                return _HopNumber;
            }

            set {
                _HopNumber = value;
            }
        }

        public string UniqueID {
            get {
                return _UniqueID;
            }

            set {
                _UniqueID = value;
            }
        }

        public bool RedHerringPacketLoss {
            get {
                return _RedHerringPacketLoss;
            }

            set {
                _RedHerringPacketLoss = value;
            }
        }

        public bool RedHerringLatency {
            get {
                return _RedHerringLatency;
            }

            set {
                _RedHerringLatency = value;
            }
        }

        public double PearsonScore {
            get {
                return _PearsonScore;
            }

            set {
                _PearsonScore = value;
            }
        }

        public int HostID {
            get {
                return _HostID;
            }

            set {
                _HostID = value;
            }
        }
    }
}
