using System;
using System.Net;
using System.Net.Sockets;

namespace PrireMex
{
	/// <summary>
	/// HTTP link: a TCP connection to the server. What is written goes out as it is, such as the
	/// request HttpControlData builds, and the server's answer is raised as received data.
	/// </summary>
	internal class CommLayer_Http : CommLayer_TCPClient
	{
		/// <summary>
		/// The server may be a host name, so it is resolved to an IPv4 address first.
		/// </summary>
		public override void OpenWithPara(Data.LinkData data)
		{
			mLinkData = data;
			Data.HttpLinkData httpData = (Data.HttpLinkData)mLinkData;
			Host = Array.Find(Dns.GetHostAddresses(httpData.ServerAddress), a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
			Port = httpData.Port;
			Open();
		}
	}
}
