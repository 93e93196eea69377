/*
 * Answers each non-empty DataReceived event with a copy of its bytes, and offers no settings
 * dialog.
 */
using System;
using System.Windows.Forms;

namespace PrireMex.AutoSendPlugin
{
    public class EchoPlugin : IAutoSendPlugin
    {
        public byte[] ProcessEvent(EventType eventType, byte[] data)
        {
            if (eventType == EventType.DataReceived && data != null && data.Length > 0)
            {
                // Copying keeps the returned array separate from the caller's buffer.
                byte[] result = new byte[data.Length];
                Array.Copy(data, result, data.Length);
                return result;
            }
            // Null here covers other event types and null or empty data.
            return null;
        }

        public bool Setting(System.Windows.Forms.Form parent)
        {
            return false;
        }

        public bool IsSettingAvailable()
        {
            return false;
        }
    }
}
