/*
 * Stands for the action of closing the current connection rather than a real link, so it carries
 * no settings and supplies only fixed text.
 */
using System;
using System.Text;

namespace PrireMex.Data
{
    /// <summary>
    /// A dummy link, as close the current active connection.
    /// </summary>
    public class CloseLinkData : LinkData
    {
        /// <summary>
        /// There is nothing to copy, so a fresh instance is returned; LinkName is not carried over.
        /// </summary>
        public override BaseData Copy()
        {
            CloseLinkData tempData = new CloseLinkData();
            return tempData;
        }

        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Close current connection");
            return sb.ToString();
        }

        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString(), GetCommentString() };
        }

        /// <summary>
        /// Shows only LinkName.
        /// </summary>
        public override string GetStatusString()
        {
            string str = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LinkName);
            return sb.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// DefaultLinkData.OverrideData has no case for Close, so such an entry never replaces a
        /// stored default.
        /// </summary>
        public override LinkType Type
        {
            get { return LinkType.Close; }
        }
    }
}
