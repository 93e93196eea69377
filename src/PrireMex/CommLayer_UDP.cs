using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using PrireMex;

namespace PrireMex
{
	/// <summary>
	/// Summary description for CommLayer_UDP.
	/// </summary>
	internal class CommLayer_UDP:CommLayerBase
	{
		/// <summary>
		/// Bound to InPort on all interfaces. Sends go to Ip:OutPort, so the in and out ports can
		/// differ.
		/// </summary>
		private UdpClient mUdpClient;

		private Data.UdpData mUdpData;

		public CommLayer_UDP()
		{
			mUdpData = new Data.UdpData();
		}

		public override void Open()
		{
			IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, mUdpData.InPort);
			mUdpClient = new UdpClient(localEndPoint);
			ChangeLinkStatus(LinkStatus.Connected);
			mUdpClient.BeginReceive(new AsyncCallback(ReceiveCallback), mUdpClient);

		}

		/// <summary>
		/// Re-arms after every datagram. Empty datagrams are not passed on. Once EndReceive throws,
		/// for example after Close, receiving stops, unless it reports a connection reset.
		/// </summary>
		private void ReceiveCallback(IAsyncResult ar)
		{
			try
			{
				IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, mUdpData.InPort);
				byte[] bytes = mUdpClient.EndReceive(ar, ref remoteEndPoint);
				if(bytes.Length > 0)
				{
					MyDataReceived(this, new DataReceivedEventArgs(bytes));
				}
				mUdpClient.BeginReceive(new AsyncCallback(ReceiveCallback), mUdpClient);				
			}
			catch(Exception e)
			{
				Debug.Print( e.Message );
				// A reset reported for an earlier send to a closed port ends only this receive.
				SocketException se = e as SocketException;
				if (se != null && se.SocketErrorCode == SocketError.ConnectionReset)
					mUdpClient.BeginReceive(new AsyncCallback(ReceiveCallback), mUdpClient);
			}
		}

		public override void OpenWithPara(Data.LinkData data)
		{
			mLinkData = data;
			mUdpData = (Data.UdpData)mLinkData;
			Open();
		}

		public override void Close()
		{
			try
			{
				mUdpClient.Close();
			}
			catch
			{
			}
			ChangeLinkStatus(LinkStatus.Disconnected);
		}

		/// <summary>
		/// With pacing, every byte is its own datagram: 4 bytes give 4 datagrams, each followed by
		/// a sleep.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			byte[] buffer2 = new byte[count];
			Array.Copy(buffer,offset,buffer2,0,count);
			if(HasPacingBetweenBytes)
			{
				byte[] sendbytebuffer = new byte[1];
				for(int j = 0;j<count;j++)
				{
					sendbytebuffer[0] = buffer2[j];
					mUdpClient.Send(sendbytebuffer, 1, mUdpData.Ip, mUdpData.OutPort);
					System.Threading.Thread.Sleep(PacingBetweenBytes);
				}
			}
			else
			{
				mUdpClient.Send( buffer2,count,mUdpData.Ip,mUdpData.OutPort);
			}
			mDataSentInfo.AddData(count);
		}
	}
}
