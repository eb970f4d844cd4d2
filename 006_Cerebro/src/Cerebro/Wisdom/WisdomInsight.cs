/*
 * Holds one insight as a plain mutable record: an Id and SessionId string, the WisdomHost
 * targeted, the WisdomSegment tested and a list of WisdomResult entries. Every property only reads
 * or writes its backing field, with no checks or copying.
 */
using System.Collections.Generic;


namespace Cerebro.Wisdom {
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true)]
    public class WisdomInsight {

        string _Id;
        string _SessionId;
        WisdomHost _TargetHost;
        WisdomSegment _TestedSegment;
        /// <summary>
        /// Starts null because no constructor creates the list, so callers must assign one before
        /// adding results.
        /// </summary>
        List<WisdomResult> _Results;

        public string Id {
            get {
                return _Id;
            }

            set {
                _Id = value;
            }
        }

        public string SessionId {
            get {
                return _SessionId;
            }

            set {
                _SessionId = value;
            }
        }

        public WisdomHost TargetHost {
            get {
                return _TargetHost;
            }

            set {
                _TargetHost = value;
            }
        }

        public WisdomSegment TestedSegment {
            get {
                return _TestedSegment;
            }

            set {
                _TestedSegment = value;
            }
        }

        public List<WisdomResult> Results {
            get {
                return _Results;
            }

            set {
                _Results = value;
            }
        }
    }

    
}
