/*
 * Declares three receive event kinds, valued 0 through 2 in declaration order.
 */
using System.Drawing.Design;

public enum emRecvEventType { ReceiveAnything, ReceiveFixLength, ReceiveSpecData}
