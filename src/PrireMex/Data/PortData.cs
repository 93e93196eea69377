/*
 * Holds serial port settings and turns them into list and status text. Baudrate and both buffer
 * sizes are stored as strings and converted with Convert.ToInt32 when CommLayer_SerialPort applies
 * them, so they must hold integer text.
 */
using System;
using System.Text;
using System.IO.Ports;

namespace PrireMex.Data
{
    /// <summary>
    /// class to keep the information of serial port.
    /// </summary>
    public class PortData : LinkData
    {
        /// <summary>
        /// Empty when the system reported no ports at construction.
        /// </summary>
        public string PortName;
        public string Baudrate;
        public int ByteSize;
        public Parity Parity;
        public StopBits StopBits;
        public Handshake DataFlowCtrl;
        public string InputBuf;
        public string OutputBuf;

        #region Cosntructors
        /// <summary>
        /// Takes the first name returned by SerialPort.GetPortNames, or an empty name if there are
        /// none. The remaining fields are fixed defaults: 9600 baud, 8 data bits, no parity, one
        /// stop bit, no handshake and 1024-byte buffers.
        /// </summary>
        public PortData()
        {
            string[] ports = SerialPort.GetPortNames();
            PortName = (ports.Length > 0) ? ports[0] : string.Empty;
            Baudrate = "9600";
            ByteSize = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            DataFlowCtrl = Handshake.None;
            InputBuf = "1024";
            OutputBuf = "1024";
        }
        /// <summary>
        /// Same defaults, but the name is taken as given and the system ports are not queried.
        /// </summary>
        public PortData(string name)
        {
            PortName = name;
            Baudrate = "9600";
            ByteSize = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            DataFlowCtrl = Handshake.None;
            InputBuf = "1024";
            OutputBuf = "1024";

        }
        #endregion

        #region Override properties and functions
        public override LinkType Type
        {
            get { return LinkType.ComPort; }
        }

        /// <summary>
        /// Goes through the parameterless constructor, so each copy queries the system ports before
        /// its name is overwritten with this one.
        /// </summary>
        public override BaseData Copy()
        {
            return new PortData()
                                     {
                                         Baudrate = Baudrate,
                                         ByteSize = ByteSize,
                                         DataFlowCtrl = DataFlowCtrl,
                                         InputBuf = InputBuf,
                                         LinkName = LinkName,
                                         OutputBuf = OutputBuf,
                                         Parity = Parity,
                                         PortName = PortName,
                                         StopBits = StopBits
                                     };
        }

        /// <summary>
        /// Stop bits and buffer sizes are left out; the "DTC" entry shows DataFlowCtrl.
        /// </summary>
        public override string GetStatusString()
        {
            string str = string.Empty;
            str = "Port: " + PortName;
            str += " | Baud Rate: " + Baudrate;
            str += " | Data Bits: " + ByteSize;
            str += " | Parity: " + Parity.ToString();
            str += " | DTC: " + DataFlowCtrl.ToString();
            return str;
        }

        /// <summary>
        /// Eight comma-separated fields in a fixed order, e.g.
        /// "COM1,9600,8,None,One,None,1024,1024" for the defaults.
        /// </summary>
        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(PortName).Append(",");
            sb.Append(Baudrate).Append(",");
            sb.Append(ByteSize).Append(",");
            sb.Append(Parity).Append(",");
            sb.Append(StopBits).Append(",");
            sb.Append(DataFlowCtrl).Append(",");
            sb.Append(InputBuf).Append(",");
            sb.Append(OutputBuf);
            return sb.ToString();
        }
        #endregion


        /// <summary>
        /// Nine widths, one for each column of GetItemStrings_Old.
        /// </summary>
        public static int[] GetDefaultColumnWidths()
        {
            return new int[]{100, 100, 100, 100, 100, 100, 100, 100, 100};
        }
        public string[] GetItemStrings_Old()
        {
            return new string[] {LinkName, 
                                 PortName, 
                                 Baudrate , 
                                 ByteSize.ToString(), 
                                 Parity.ToString(),
                                 StopBits.ToString(),
                                 DataFlowCtrl.ToString(), 
                                 InputBuf, 
                                 OutputBuf };
        }
        /// <summary>
        /// Returns three columns; all port settings are folded into the comment string.
        /// </summary>
        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString(), GetCommentString() };
        }
    }
}
