/*
 * Declares enumerations with default zero-based values; emViewFormat's Text, Dec and Hex choose
 * how BaseList parses loaded lines.
 */
using System.Drawing.Design;

namespace PrireMex.Data
{
    public enum emPlayStatus {running, pause, stop}
    public enum emViewFormat { Text, Hex, Dec, File, ComStatus, WaitPeriod, WaitTime }

    public enum emProfile { Standard, NCD, XBee_802_15_4, XBee_ZB, Terminal}
 
    public enum emRegisterStatus { EXPIRED, UNREGISTER, REGISTERED }
}
