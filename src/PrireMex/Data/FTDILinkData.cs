/*
 * Describes a device link by serial number and device type, and renders it as list columns and a
 * status line.
 */
using System;
using System.Text;

namespace PrireMex.Data
{
    public class FTDILinkData : LinkData
    {
        /// <summary>
        /// Only SerialNo and DeviceType are carried over; the copy's LinkName keeps its default.
        /// </summary>
        public override BaseData Copy()
        {
            return new FTDILinkData()
            {
                SerialNo = this.SerialNo,
                DeviceType = this.DeviceType
            }; 
        }

        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(SerialNo);
            return sb.ToString();
        }

        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString(), GetCommentString() };
        }

        /// <summary>
        /// Produces e.g. "name | FTDI | type | serial"; an empty field appears as nothing between
        /// the separators.
        /// </summary>
        public override string GetStatusString()
        {
            string str = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LinkName);
            sb.Append(" | ");
            sb.Append(Type);
            sb.Append(" | ");
            sb.Append(DeviceType);
            sb.Append(" | ");
            sb.Append(SerialNo);
            return sb.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public override LinkType Type
        {
            get { return LinkType.FTDI; }
        }

        public string SerialNo = "";
        public string DeviceType = "";
    }
}
