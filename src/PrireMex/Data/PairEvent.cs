/*
 * Defines the trigger conditions for automatic sending, each tested against an AutoSendMessage
 * that carries pending receive data, a pending action, the current time and reference times. Event
 * wraps one IEvent subclass so XmlSerializer can store whichever concrete kind it holds, and it
 * forwards Match, Reset, Copy and display calls to that object. Receive and action triggers clear
 * the flag or action they matched, so a later Match on the same message does not see it again.
 * Time triggers keep per-instance state that latches after one firing until Reset is called, and
 * Copy carries that state along.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;

namespace PrireMex.Data
{
    /// <summary>
    /// Base for every trigger kind. Match may change the message it is given, and Copy must return
    /// a separate instance. Reset does nothing here, and OnTimeEvent overrides it to clear its
    /// latch.
    /// </summary>
    public abstract class IEvent
    {
        public abstract bool Match( AutoSendMessage msg );
        public abstract string GetShowString();
        public abstract IEvent Copy();
        public string GetEventName()
        {
            // Returns the runtime class name, for example "OnRecvFixLength" for that subclass.
            return GetType().Name;
        }
        public virtual void Reset()
        {
        }

    }
    public class Event
    {
        /// <summary>
        /// The XmlElement list tells XmlSerializer which concrete types may appear here and writes
        /// each under its own type name. A subclass missing from this list would not serialize.
        /// </summary>
        [XmlElement( Type = typeof( OnRecvSpecData ) )]
        [XmlElement( Type = typeof( OnTimeEvent ) )]
        [XmlElement( Type = typeof( OnActionEvent ) )]
        [XmlElement( Type = typeof( OnRecvFixLength ) )]
        [XmlElement( Type = typeof( OnRecvAnything ) )]
        public IEvent EventObj = null;
        public Event()
        {
            // Leaves EventObj null, so the forwarding methods below throw NullReferenceException
            // until an event is assigned.
            EventObj = null;
        }
        public Event( IEvent evt )
        {
            EventObj = evt;
        }
        public Event Copy()
        {
            // Copies the wrapped event through its own Copy rather than sharing the reference.
            return new Event { EventObj = EventObj.Copy() };
        }
        public string GetEventName()
        {
            return EventObj.GetType().Name;
        }
        public bool Match( AutoSendMessage msg )
        {
            return EventObj.Match( msg );
        }
        public void Reset()
        {
            EventObj.Reset();
        }
        public string GetShowString()
        {
            return EventObj.GetShowString();
        }

    }
    #region OnRece
    public abstract class OnRecvEvent : IEvent
    {
    }
    public class OnRecvAnything : OnRecvEvent
    {
        public OnRecvAnything()
        {
        }
        /// <summary>
        /// Matches whenever received data is pending, whatever its content, and consumes it by
        /// clearing HasReceiveData.
        /// </summary>
        public override bool Match( AutoSendMessage msg )
        {
            bool matched = msg.HasReceiveData;
            if ( matched )
            {
                msg.HasReceiveData = false;
            }
            return matched;
        }
        public override string GetShowString()
        {
            return "Receive Anything";
        }
        public override IEvent Copy()
        {
            OnRecvAnything rec = new OnRecvAnything();
            return rec;
        }
    }
    public class OnRecvFixLength : OnRecvEvent
    {
        public int Length = 0;
        public OnRecvFixLength()
        {
        }
        public OnRecvFixLength( int len )
        {
            Length = len;
        }
        public override bool Match( AutoSendMessage msg )
        {
            // Matches only pending data whose GetLength equals Length. For example, Length 8
            // matches data of length 8 but not 7. When the length differs, HasReceiveData stays
            // set, so another event can still match that data.
            bool matched = ( msg.HasReceiveData && msg.data.GetLength() == Length );
            if ( matched )
            {
                msg.HasReceiveData = false;
            }
            return matched;
        }
        public override string GetShowString()
        {
            return "Receive Fixed Length : " + Length.ToString();
        }

        public override IEvent Copy()
        {
            OnRecvFixLength rec = new OnRecvFixLength { Length = Length };
            return rec;
        }
    }
    public class OnRecvSpecData : OnRecvEvent
    {
        public CommonData SpecData = new CommonData();
        public OnRecvSpecData()
        {
        }
        public OnRecvSpecData( CommonData data )
        {
            SpecData = data;
        }
        public override bool Match( AutoSendMessage msg )
        {
            // Compares Content element by element and ignores Format. If either Content is null,
            // or the lengths differ, it never matches. For example, {0x01,0x02} matches
            // {0x01,0x02} but not {0x01,0x02,0x03}.
            bool matched = false;
            if ( msg.HasReceiveData )
            {
                CommonData data = msg.data;
                if ( data.Content != null && SpecData.Content != null )
                {
                    if ( data.Content.Length == SpecData.Content.Length )
                    {
                        bool match = true;
                        for ( int i = 0; i < data.Content.Length; i++ )
                        {
                            if ( data.Content[ i ] != SpecData.Content[ i ] )
                            {
                                match = false;
                                break;
                            }
                        }
                        matched = match;
                    }
                }
            }
            if ( matched )
            {
                msg.HasReceiveData = false;
            }
            return matched;
        }
        public override string GetShowString()
        {
            string strData = SpecData.GetViewString();
            return "Receive Spec Data : " + SpecData.Format.ToString() + "\"" + strData + "\"";
        }
        public override IEvent Copy()
        {
            // Duplicates SpecData through its Copy method instead of sharing the same CommonData
            // object.
            OnRecvSpecData specData = new OnRecvSpecData { SpecData = ( CommonData )SpecData.Copy() };
            return specData;
        }
    }
    #endregion

    #region OnAction
    public class OnActionEvent : IEvent
    {
        public emActionEventType EventType;
        public OnActionEvent()
        {
        }
        public OnActionEvent( emActionEventType type )
        {
            EventType = type;
        }
        public override bool Match( AutoSendMessage msg )
        {
            // An event whose EventType is ActionNone matches whenever no action is pending and
            // leaves msg.Action unchanged.
            bool matched = ( msg.Action == EventType );
            if ( matched )
            {
                msg.Action = emActionEventType.ActionNone;
            }
            return matched;
        }
        public override string GetShowString()
        {
            string str = "Action : ";
            // Enum values not listed here leave the text as just "Action : ".
            switch ( EventType )
            {
                case emActionEventType.ActionBegin:
                    str += "Start";
                    break;
                case emActionEventType.ActionPause:
                    str += "Pause";
                    break;
                case emActionEventType.ActionResume:
                    str += "Resume";
                    break;
                case emActionEventType.ActionStop:
                    str += "Stop";
                    break;
                case emActionEventType.ActionConnected:
                    str += "Connected";
                    break;
                case emActionEventType.ActionNone:
                    str += "None";
                    break;
            }
            return str;
        }
        public override IEvent Copy()
        {
            OnActionEvent oa = new OnActionEvent { EventType = EventType };
            return oa;
        }
    }
    #endregion

    #region OnTime
    public class OnTimeEvent : IEvent
    {
        public emTimeEventType EventType;
        /// <summary>
        /// Only Time.TimeOfDay is used as the threshold, and the date part is ignored.
        /// </summary>
        public DateTime Time;
        enum MatchStatus
        {
            enum_MatchNone,
            enum_UnMatch,
            enum_Matched
        }
        /// <summary>
        /// Latch state: MatchNone until a value below the threshold is seen, then UnMatch, then
        /// Matched once a value above it is seen. Matched persists until Reset.
        /// </summary>
        MatchStatus mOldMatchStatus = MatchStatus.enum_MatchNone;
        public OnTimeEvent()
        {
        }
        public OnTimeEvent( emTimeEventType type, DateTime time )
        {
            EventType = type;
            Time = time;
        }
        public override IEvent Copy()
        {
            // Copies the latch too, so copying an event that has already fired gives a copy that
            // has also fired.
            OnTimeEvent ote = new OnTimeEvent { EventType = EventType, Time = Time, mOldMatchStatus = mOldMatchStatus };
            return ote;
        }
        public override bool Match( AutoSendMessage msg )
        {
            if ( msg.IsPaused )
            {
                // While paused, it returns before evaluating anything, so the latch keeps its
                // state.
                return false;
            }
            bool matched = false;
            bool validEvent = true;
            TimeSpan timeSpanForCheck = TimeSpan.MinValue;
            bool checkValid = true;
            // TimeAbsolute compares the clock's time of day, and each other kind compares the time
            // elapsed since its reference moment.
            DateTime current = msg.Current;
            TimeInfo times = msg.TimeInfo;
            switch ( EventType )
            {
                case emTimeEventType.TimeAbsolute:
                    timeSpanForCheck = current.TimeOfDay;
                    break;
                case emTimeEventType.TimeStart:
                    timeSpanForCheck = current - times.StartTime;
                    break;
                case emTimeEventType.TimeLastSendBegin:
                    timeSpanForCheck = current - times.LastSendBegin;
                    // If the reference moment has not yet occurred, checkValid is false, MatchTime
                    // is skipped and the latch does not advance.
                    checkValid = times.LastSendBeginValid;
                    break;
                case emTimeEventType.TimeLastSendEnd:
                    timeSpanForCheck = current - times.LastSendEnd;
                    checkValid = times.LastSendEndValid;
                    break;
                case emTimeEventType.TimeLastReceiveBegin:
                    timeSpanForCheck = current - times.LastRecBegin;
                    checkValid = times.LastRecBeginValid;
                    break;
                case emTimeEventType.TimeLastReceiveEnd:
                    timeSpanForCheck = current - times.LastRecEnd;
                    checkValid = times.LastRecEndValid;
                    break;
                default:
                    // An unrecognised EventType never matches.
                    validEvent = false;
                    break;
            }
            if ( validEvent && checkValid )
            {
                matched = MatchTime( timeSpanForCheck );
            }
            return matched;
        }
        /// <summary>
        /// Fires only after first seeing a value below the threshold and then a value above it. For
        /// example, with a 5 s threshold from start: a check at 2 s sets UnMatch and returns false,
        /// a check at 6 s sets Matched and returns true, and later checks return false. A first
        /// check that is already above the threshold leaves MatchNone, so the event cannot fire
        /// until the value drops below. A value exactly equal to the threshold changes nothing.
        /// </summary>
        bool MatchTime( TimeSpan timeSpan )
        {
            TimeSpan stand = Time.TimeOfDay;
            if ( mOldMatchStatus == MatchStatus.enum_Matched )
            {
                // Because of this early return, Match reports true only on the call that crosses
                // the threshold, not on later calls.
                return false;
            }
            // Debug.WriteLine runs only in builds that define DEBUG.
            Debug.WriteLine( "MatchTime  " + timeSpan.ToString() + " mOldMatchStatus  " + mOldMatchStatus.ToString()
                + "StandSpan " + stand.ToString() );
            if ( timeSpan < stand && mOldMatchStatus == MatchStatus.enum_MatchNone )
            {
                mOldMatchStatus = MatchStatus.enum_UnMatch;
            }
            else if ( timeSpan > stand && mOldMatchStatus == MatchStatus.enum_UnMatch )
            {
                mOldMatchStatus = MatchStatus.enum_Matched;
            }
            return ( mOldMatchStatus == MatchStatus.enum_Matched );
        }
        public override void Reset()
        {
            // Clears the latch so the event can fire again after the value next goes below and
            // then above the threshold.
            mOldMatchStatus = MatchStatus.enum_MatchNone;
        }

        public override string GetShowString()
        {
            string str = "";
            switch ( EventType )
            {
                case emTimeEventType.TimeAbsolute:
                    str = "Time Absolute";
                    break;
                case emTimeEventType.TimeStart:
                    str = "Time From Start";
                    break;
                case emTimeEventType.TimeLastSendBegin:
                    str = "Time From Last Send Begin";
                    break;
                case emTimeEventType.TimeLastSendEnd:
                    str = "Time From Last Send End";
                    break;
                case emTimeEventType.TimeLastReceiveBegin:
                    str = "Time From Receive Begin";
                    break;
                case emTimeEventType.TimeLastReceiveEnd:
                    str = "Time From Receive End";
                    break;
            }
            // An EventType not listed in the switch yields only this value suffix.
            str += " : Value " + HelpFunction.TimeToStringLong( Time );

            return str;
        }
    }
    #endregion
}
