using System;
using System.Text;

namespace PrireMex
{
	public abstract class BaseData
	{
        public abstract BaseData Copy();
		#region Pure virtual functions
        public abstract String[] GetItemStrings();
        #endregion

    }
    public abstract class LinkData : BaseData	
    {
        public abstract String GetCommentString();
        public abstract String GetStatusString();

        protected const String tagLinkName = "LinkName";
        protected const String tagType = "Type";
        const String tagComments = "Comments";

        private LinkType mType = LinkType.ComPort;
        public LinkType Type
        {
            set { mType = value; }
            get { return mType; }
        }
        
        #region Member variables
        public String LinkName;
        #endregion


        #region Static Functions
        /// <summary>
        /// The array has four slots but only three are set, so header[3] stays null.
        /// </summary>
        public static String[] GetHeaderStrings()
        {
            String[] header = new String[4];
            header[0] = tagLinkName;
            header[1] = tagType;
            header[2] = tagComments;

            return header;
        }
        #endregion
    }

    
    public class PortData : LinkData
    {
        #region Constructors
        /// <summary>
        /// Picks the first port found on the machine, or an empty name when there is none. The port
        /// enumeration runs again every time this constructor is called, including from Copy and
        /// during deserialization.
        /// </summary>
        public PortData()
        {
            String[] ports = ComPortInfo.EnumSerialPorts();
            PortName = (ports.Length > 0) ? ports[0] : String.Empty;
            Baudrate = "9600";
            ByteSize = 8;
            Parity = System.IO.Ports.Parity.None;
            StopBits = System.IO.Ports.StopBits.One;
            DataFlowCtrl = System.IO.Ports.Handshake.None;
            InputBuf = "1024";
            OutputBuf = "1024";
        }
        public PortData(String name)
        {
            PortName = name;
            Baudrate = "9600";
            ByteSize = 8;
            Parity = System.IO.Ports.Parity.None;
            StopBits = System.IO.Ports.StopBits.One;
            DataFlowCtrl = System.IO.Ports.Handshake.None;
            InputBuf = "1024";
            OutputBuf = "1024";
        }

        #endregion

        #region Member variables
        /// <summary>
        /// Copies every field into a new PortData. The strings and enums carry no shared mutable
        /// state, so the copy is independent of the original.
        /// </summary>
        public override BaseData Copy()
        {
            PortData p = new PortData();
            p.Baudrate = this.Baudrate;
            p.ByteSize = this.ByteSize;
            p.DataFlowCtrl = this.DataFlowCtrl;
            p.InputBuf = this.InputBuf;
            p.LinkName = this.LinkName;
            p.OutputBuf = this.OutputBuf;
            p.Parity = this.Parity;
            p.PortName = this.PortName;
            p.StopBits = this.StopBits;
            p.Type = this.Type;
            return p;
        }
        public String PortName;
        public String Baudrate;
        public int ByteSize;
        public System.IO.Ports.Parity Parity;
        public System.IO.Ports.StopBits StopBits;
        public System.IO.Ports.Handshake DataFlowCtrl;
        public String InputBuf;
        public String OutputBuf;
        #endregion

        #region Virtual Functions
        public override String GetStatusString()
        {
            String ret = String.Empty;
            ret = "Port: " + this.PortName;
            ret += " | Baud Rate: " + this.Baudrate;
            ret += " | Data Bits: " + this.ByteSize;
            ret += " | Parity: " + this.Parity.ToString();
            // Stop bits and buffer sizes are left out here but appear in GetCommentString.
            ret += " | DTC: " + this.DataFlowCtrl.ToString();
            
            return ret;
        }
        public override String GetCommentString()
        {
            StringBuilder comment = new StringBuilder();
             
            comment.Append(PortName).Append(" | ");
            comment.Append(Baudrate).Append(" | ");
            comment.Append(ByteSize).Append(" | ");
            comment.Append(Parity).Append(" | ");
            comment.Append(StopBits).Append(" | ");
            comment.Append(DataFlowCtrl).Append(" | ");
            comment.Append(InputBuf).Append(" | ");
            comment.Append(OutputBuf);

            return comment.ToString();

        }

        /// <summary>
        /// One width for each of the nine columns in GetItemStrings_Old.
        /// </summary>
        public static int[] GetDefaultColumnWidths()
        {
            int[] columnWidths = new int[]
            {
                100,
                100,
                100,
                100,
                100,
                100,
                100,
                100,
                100
            };
            return columnWidths;

        }
        #endregion

        #region Serialize function
        public String[] GetItemStrings_Old()
        {

            String[] items = new String[]{
                LinkName,
                PortName,
                Baudrate,
                ByteSize.ToString(),
                Parity.ToString(),
                StopBits.ToString(),
                DataFlowCtrl.ToString(),
                InputBuf,
                OutputBuf
            };
            return items;
        }
        /// <summary>
        /// Three columns here: name, type, and all the port settings joined with " | ", matching
        /// what GetHeaderStrings sets.
        /// </summary>
        public override String[]  GetItemStrings()
        {

            String[] items = new String[]{
                LinkName,
                this.Type.ToString(),
                GetCommentString()
            };
            return items;
        }

        #endregion

    }

}
