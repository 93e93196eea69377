/*
 * Declares six time event kinds, valued 0 through 5 in declaration order.
 */
using System.Drawing.Design;

public enum emTimeEventType {TimeAbsolute, TimeStart, TimeLastSendBegin, TimeLastSendEnd, TimeLastReceiveBegin, TimeLastReceiveEnd}
