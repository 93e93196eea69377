using System.Windows.Forms;

namespace PrireMex.AutoSendPlugin
{
    /// <summary>
    /// What the auto send host tells a plug-in or a script. The names are written to script rules'
    /// standard input, so they must not change.
    /// </summary>
    public enum EventType { Start, Stop, Pause, Resume, DataReceived, Loop }

    /// <summary>
    /// A plug-in that PlugInRule loads during auto send. ProcessEvent returns the bytes to send, or
    /// null for nothing.
    /// </summary>
    public interface IAutoSendPlugin
    {
        byte[] ProcessEvent(EventType eventType, byte[] data);
        bool Setting(Form parent);
        bool IsSettingAvailable();
    }
}
