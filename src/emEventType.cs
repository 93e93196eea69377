/*
 * Declares three event kinds, valued 0, 1 and 2 in declaration order.
 */
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

public enum emEventType { OnReceive, OnAction, OnTime }
