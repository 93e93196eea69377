/*
 * Holds the port of a TCP server link, 13000 by default, and formats it for the link list and the
 * status line.
 */
using System;
using System.Text;

namespace PrireMex.Data
{
    public class TcpServerData : LinkData
    {
        public int Port;
        #region Constructors
        public TcpServerData()
        {
            Port = 13000;
        }
        #endregion

        #region Override controls and functions
        public override LinkType Type
        {
            get { return LinkType.TCPServer; }
        }

        /// <summary>
        /// Copies LinkName and Port.
        /// </summary>
        public override BaseData Copy()
        {
            return new TcpServerData()
            {
                LinkName = LinkName,
                Port = Port
            };
        }
        /// <summary>
        /// Produces e.g. "name | TCPServer | 13000".
        /// </summary>
        public override string GetStatusString()
        {
            string str = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LinkName);
            sb.Append(" | ");
            sb.Append(Type);
            sb.Append(" | ");
            sb.Append(Port);
            return sb.ToString();
        }
        /// <summary>
        /// With the default port this gives "TCP Server: Port :13000".
        /// </summary>
        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("TCP Server: Port :");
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
