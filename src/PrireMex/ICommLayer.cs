/*
 * Defines the contract every communication link exposes: opening plainly or with LinkData
 * settings, closing, writing byte ranges, reporting status and transfer totals, and driving serial
 * control lines. Callers learn of incoming data and of link and line state changes through three
 * events, alongside the polled IsConnected and LinkStatus properties. The delegates and enums
 * declared here type those events and states.
 */
using System.IO.Ports;
using System.Text;
using PrireMex.Data;

namespace PrireMex
{
    public delegate void ExecptionHandler(object sender, ExceptionEventArgs ex);
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
    public delegate void DataSentEventHandler(object sender, DataSentEventArgs e);
    public delegate void LinkStatusChangedHandler(object sender, LinkStatusChangeEventArgs e);
    public delegate void LineStatusChangeHandler(object sender, LineStatusChangeEventArgs e);
    /// <summary>
    /// Carries a plain EventArgs, so subscribers get no details about the change.
    /// </summary>
    public delegate void SendingStatusChangedHandler(object sender, System.EventArgs e);

    public enum LinkStatus { Disconnected, Connecting, Listening, Connected, Linked }
    public enum LinkType { ComPort, TCPClient, TCPServer, UDP, Http, Console, FTDI, Close }

    public interface ICommunicateLayer
    {
        bool IsConnected
        {
            get;
        }

        Encoding Encoding
        {
            get;
            set;
        }
        LinkStatus LinkStatus
        {
            get;
        }
        void Open();
        void OpenWithPara(LinkData data);
        void Close();
        event DataReceivedEventHandler DataReceived;
        event LinkStatusChangedHandler LinkStatusChanged;        
        event LineStatusChangeHandler LineStatusChanged;
        /// <summary>
        /// Writes count bytes of buffer, starting at index offset.
        /// </summary>
        void Write(byte[] buffer, int offset, int count);
        string GetStatusString();       // 取得连接状态
        /// <summary>
        /// Sent and received traffic are reported through separate read-only DataTransfered
        /// objects.
        /// </summary>
        DataTransfered DataSentInfo
        {
            get;
        }
        DataTransfered DataRecInfo
        {
            get;
        }
        /// <summary>
        /// These drive the serial control lines directly. SetBreakStatus(true) holds the line in
        /// break until it is called with false.
        /// </summary>
        void SetDtr(bool dtr);        
        void SetRts(bool rts);
        void SetBreakStatus(bool breakStatus);
        /// <summary>
        /// Both pacing members are settable on their own; the interface does not tie the int to the
        /// flag.
        /// </summary>
        bool HasPacingBetweenBytes
        {
            get;
            set;
        }
        int PacingBetweenBytes
        {
            get;
            set;
        }
    }
}
