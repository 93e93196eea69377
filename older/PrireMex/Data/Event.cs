/*
 * Events are matched against an AutoSendMessage. Event wraps a single IEvent so that XML
 * serialization can store whichever concrete event it holds. The receive events consume the
 * message's HasReceiveData flag when they match, so one arrival of data triggers at most one match
 * until the flag is set again.
 */
using System;
using System.Xml.Serialization;

namespace PrireMex.Data
{
	public abstract class IEvent
	{
		public abstract bool Match(AutoSendMessage msg);
		public abstract String GetShowString();
		public String GetEventName()
		{
			return this.GetType().Name;
		}

		virtual public void Reset()
		{

		}

	}
	/// <summary>
	/// it is the wrapper of all event.
	/// </summary>
	public class Event  
	{
        /// <summary>
        /// These attributes let XmlSerializer write and read the concrete subclass under its own
        /// element name; any event type not listed cannot be serialized through this field.
        /// </summary>
        [XmlElement(Type = typeof(OnActionEvent))]
        [XmlElement(Type = typeof(OnRecvFixLength))]
        [XmlElement(Type = typeof(OnRecvSpecData))]
        [XmlElement(Type = typeof(OnTimeEvent))]
        [XmlElement(Type = typeof(OnRecvAnything))]
        public IEvent EventObj = null;


		public Event()
		{
			EventObj = null;
		}
		public Event(IEvent evt)
		{
			EventObj = evt;
		}
		/// <summary>
		/// EventObj must be set before calling this or the other forwarding methods, because each
		/// dereferences it directly.
		/// </summary>
		public String GetEventName()
		{
			return this.EventObj.GetType().Name;
		}
		public bool Match(AutoSendMessage msg)
		{
			return EventObj.Match(msg);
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

    public abstract class OnRecvEvent : IEvent
	{
		public emRecvEventType EventType;
	}
	public class OnRecvAnything : OnRecvEvent
	{
        public OnRecvAnything()
		{
		}

		public override bool Match(AutoSendMessage msg)
		{
			// Clearing the flag on a match consumes the received data, so a second call returns
			// false until new data sets it again.
			bool match = msg.HasReceiveData;
			if (match)
			{
				msg.HasReceiveData = false;
			}
			return match;
		}


        public override string GetShowString()
        {
            return "Receive Anything";
        }
	}
	public class OnRecvFixLength : OnRecvEvent
	{
		public int Length = 0;
		public OnRecvFixLength()
		{
		}
		public OnRecvFixLength(int len)
		{
			this.Length = len;
		}
		public override bool Match(AutoSendMessage msg)
		{
			// For example, with Length 8 only data exactly 8 long matches; data of any other
			// length leaves the flag set for other events to test.
			bool match = msg.HasReceiveData && msg.data.GetLength() == this.Length;
			if (match)
			{
				msg.HasReceiveData = false;
			}
			return match;
		}

        public override string GetShowString()
        {
            return "Receive Fixed Length : " + Length.ToString();
        }
	}
}
