/*
 * Holds the host and port of an HTTP link, with port 80 by default, and renders them for the link
 * list and the status line.
 */
using System;
using System.Text;

namespace PrireMex.Data
{
    public class HttpLinkData : LinkData
    {
        public string ServerAddress;
        public int Port;
        #region Constructors
        public HttpLinkData()
        {
            ServerAddress = "www.google.com" ;
            Port = 80;
        }

        #endregion

        #region Override methods
        public override LinkType Type
        {
            get { return LinkType.Http; }
        }

        /// <summary>
        /// The copy carries over the host and port, but not LinkName.
        /// </summary>
        public override BaseData Copy()
        {
            return new HttpLinkData()
            {
                ServerAddress = ServerAddress,
                Port = Port
            };
        }

        /// <summary>
        /// The type is upper-cased, giving e.g. "name | HTTP | host:80".
        /// </summary>
        public override string GetStatusString()
        {
            string str = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LinkName);
            sb.Append(" | ");
            sb.Append(Type.ToString().ToUpper());
            sb.Append(" | ");
            sb.Append(ServerAddress);
            sb.Append(":" + Port.ToString());
            return sb.ToString();

        }

        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("HTTP ");
            sb.Append(ServerAddress);
            sb.Append(":" + Port.ToString());
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Upper-cases the type column, as the status line does, unlike the other link kinds.
        /// </summary>
        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString().ToUpper(), GetCommentString() };
        }
    }
}
