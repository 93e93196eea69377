/*
 * Keeps one default settings object per link kind and lets a configured link replace the matching
 * slot, chosen by its Type.
 */
using System;
using System.Xml.Serialization;
using System.IO.Ports;


namespace PrireMex.Data
{
    /// <summary>
    /// XmlInclude lets XmlSerializer recognise these derived LinkData types when it serializes this
    /// class.
    /// </summary>
    [XmlInclude(typeof(PortData))]
    [XmlInclude(typeof(TcpClientData))]
    [XmlInclude(typeof(TcpServerData))]
    [XmlInclude(typeof(UdpData))]
    public class DefaultLinkData
    {
        #region Different Types of Data
        /// <summary>
        /// Each slot starts with its type's defaults, so every kind has settings before any
        /// override.
        /// </summary>
        public PortData PortData = new PortData();
        public TcpClientData TcpClientData = new TcpClientData();
        public TcpServerData TcpServerData = new TcpServerData();
        public UdpData UdpData = new UdpData();
        public HttpLinkData HttpLinkData = new HttpLinkData();
        public ConsoleLinkData ConsoleLinkData = new ConsoleLinkData();
        public FTDILinkData FtdiLinkData = new FTDILinkData();
        #endregion

        #region Public Methods
        /// <summary>
        /// The given object itself is stored, not a copy, so later edits to it show up in the slot.
        /// Null is ignored, and a Type with no case here, such as Close, changes nothing. The cast
        /// follows Type, so an object whose class does not match its Type throws
        /// InvalidCastException.
        /// </summary>
        public void OverrideData(LinkData data)
        {
            if (data == null)
                return;
            switch (data.Type)
            {
                case LinkType.ComPort:
                    this.PortData = (PortData)data;
                    break;
                case LinkType.TCPClient:
                    this.TcpClientData = (TcpClientData)data;
                    break;
                case LinkType.TCPServer:
                    this.TcpServerData = (TcpServerData)data;
                    break;
                case LinkType.UDP:
                    this.UdpData = (UdpData)data;
                    break;
                case LinkType.Http:
                    this.HttpLinkData = (HttpLinkData)data;
                    break;
                case LinkType.Console:
                    this.ConsoleLinkData = (ConsoleLinkData)data;
                    break;
                case LinkType.FTDI:
                    this.FtdiLinkData = (FTDILinkData)data;
                    break;
            }
        }
        #endregion

    }
}
