using System;
using System.Text;


namespace PrireMex.Data
{
    public class UdpData : LinkData
    {
        /// <summary>
        /// Two distinct port numbers are kept, one labelled In and one labelled Out in every text
        /// this class produces.
        /// </summary>
        public int InPort;
        public int OutPort;
        public string Ip;

        #region Constructors
        public UdpData()
        {
            Ip = "127.0.0.1";
            InPort = 13000;
            OutPort = 13001;
        }
        #endregion

        #region Override controls and functions
        public override LinkType Type
        {
            get { return LinkType.UDP; }
        }

        /// <summary>
        /// Copies all three fields and LinkName.
        /// </summary>
        public override BaseData Copy()
        {
            return new UdpData()
                                {
                                    InPort = InPort,
                                    Ip = Ip,
                                    LinkName = LinkName,
                                    OutPort = OutPort
                                };
        }

        public override string GetStatusString()
        {
            string str = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LinkName);
            sb.Append(" | ");
            sb.Append(Type);
            sb.Append(" | ");
            sb.Append(Ip).Append(" | In: ");
            sb.Append(InPort).Append(" | Out:  ");
            sb.Append(OutPort);
            return sb.ToString();
        }

        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("UDP IP:");
            sb.Append(Ip).Append(" In:");
            sb.Append(InPort).Append(" Out: ");
            sb.Append(OutPort);
            return sb.ToString();
        }
        #endregion

        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString(), GetCommentString() };
        }

    }
}
