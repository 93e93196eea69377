/*
 * ActionNone is explicitly -1, so ActionBegin starts at zero.
 */
using System.Drawing.Design;

public enum emActionEventType {ActionNone = -1,ActionBegin,ActionPause,ActionResume,ActionStop,ActionConnected}
