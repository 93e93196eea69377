using System;
using System.Text;

namespace PrireMex.Data
{
    public class TcpClientData : LinkData
    {
        public string Ip;
        public int Port;
        #region Constructors
        public TcpClientData()
        {
            Ip = "127.0.0.1";
            Port = 13000;
        }

        #endregion

        #region Override methods
        public override LinkType Type
        {
            get { return LinkType.TCPClient; }
        }

        /// <summary>
        /// Copies LinkName, Ip and Port.
        /// </summary>
        public override BaseData Copy()
        {
            return new TcpClientData() { 
                Ip = Ip, 
                LinkName = LinkName, 
                Port = Port 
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
            if(Type == LinkType.TCPClient)
                sb.Append(Ip).Append(" | ");
            sb.Append(Port);
            return sb.ToString();

        }

        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("TCP Client ");
            if (Type == LinkType.TCPClient)
                sb.Append(Ip).Append(":");
            sb.Append(Port);
            return sb.ToString();
        }
        #endregion

        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString(), GetCommentString() };
        }
    }
}
