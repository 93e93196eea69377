/*
 * Sets up the abstract link command type, registers each concrete link kind for XML serialization,
 * and supplies shared header labels.
 */
using System;
using System.IO.Ports;
using System.Xml.Serialization;

namespace PrireMex.Data
{
	public abstract class CommandData : BaseData
	{
	}

	/// <summary>
	/// XmlInclude lets XmlSerializer write and read these subclasses where LinkData is the declared
	/// type, so a new link kind needs its own entry here.
	/// </summary>
	[XmlInclude(typeof(PortData))]
	[XmlInclude(typeof(TcpClientData))]
	[XmlInclude(typeof(TcpServerData))]
	[XmlInclude(typeof(UdpData))]
	[XmlInclude(typeof(HttpLinkData))]
	[XmlInclude(typeof(ConsoleLinkData))]
	[XmlInclude(typeof(FTDILinkData))]
	[XmlInclude(typeof(CloseLinkData))]
	public abstract class LinkData : CommandData
    {
        public string LinkName;

        public abstract LinkType Type { get;  }

        public abstract string GetCommentString();
        public abstract string GetStatusString();

        /// <summary>
        /// Subclasses can reuse these two labels; tagComments stays private.
        /// </summary>
        protected const string tagLinkName = "LinkName";
        protected const string tagType = "Type";
        const string tagComments = "Comments";

        /// <summary>
        /// The trailing null leaves a fourth header slot with no text.
        /// </summary>
        public static string[] GetHeaderStrings()
        {
            return new string[] {tagLinkName, tagType, tagComments, null};    
        }
    }
}
