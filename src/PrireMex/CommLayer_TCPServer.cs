/*
 * Serves one TCP client at a time on a chosen port. Connect binds to every local address on mPort
 * and starts an accept. OnClientConnect takes the client, stores its socket in mWorkerSocketList,
 * starts an asynchronous receive and then closes the listener. OnDataReceived raises each chunk
 * through MyDataReceived and re-arms; when the client leaves, its slot is nulled and Connect
 * listens again. Write sends to every connected socket in the list, and Close shuts all sockets
 * and resets the client count.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using PrireMex;

namespace PrireMex
{
	/// <summary>
	/// Summary description for CommLayer_TCPServer.
	/// </summary>
	internal class CommLayer_TCPServer : CommLayerBase
	{
		#region TCP Server function

		private Socket mMainSocket;
		public AsyncCallback mWorkerCallBack;
		/// <summary>
		/// Synchronized because the accept and receive callbacks run on pool threads. A client
		/// numbered n sits at index n - 1; slots are nulled, not removed, until CloseSockets clears
		/// the list.
		/// </summary>
		ArrayList mWorkerSocketList = ArrayList.Synchronized(new ArrayList() );
		/// <summary>
		/// Counts accepts since the last CloseSockets and doubles as the client number: the first
		/// client is 1 at index 0, and the next one, after a disconnect, is 2 at index 1.
		/// </summary>
		int mClientCount = 0;
		private int mPort;

		/// <summary>
		/// If the port is in use, Bind throws, the message is shown, and false is returned with no
		/// listener.
		/// </summary>
		private bool Connect()
		{
			bool b=false;
			try
			{

				mMainSocket=new Socket(AddressFamily.InterNetwork, SocketType.Stream,ProtocolType.Tcp);
				IPEndPoint myEp=new IPEndPoint(IPAddress.Any, mPort);
				mMainSocket.Bind(myEp);
				mMainSocket.Listen(4);
				mMainSocket.BeginAccept(new AsyncCallback(OnClientConnect),null);
				b = true;
				ChangeLinkStatus(LinkStatus.Listening);
			}

			catch(SocketException ex)
			{
				System.Windows.Forms.MessageBox.Show( ex.Message );
				b = false;
			}
			return b;

		}

		public override bool IsConnected
		{
			get
			{
				return LinkStatus == LinkStatus.Connected;
			}
		}

		public void  OnClientConnect(IAsyncResult asyn)
		{
			try
			{
				Socket workerSocket = mMainSocket.EndAccept (asyn);
				Interlocked.Increment(ref mClientCount);
				mWorkerSocketList.Add(workerSocket);
				WaitForData(workerSocket,mClientCount);
				ChangeLinkStatus(LinkStatus.Connected);
				// Once the listener is closed after one accept, later clients are refused until
				// the current one disconnects and Connect runs again.
				mMainSocket.Close();
			}
			catch(ObjectDisposedException ode)
			{
				// Raised when Close shuts the listener while an accept is pending.
				Debugger.Log(0,"1","\n OnClientConnection: Socket has been closed\n" + ode.Message);
			}
			catch(SocketException se)
			{
				System.Windows.Forms.MessageBox.Show(se.Message );
			}

		}
		
		/// <summary>
		/// State for one pending receive; a new one with its own 1024-byte buffer is made for each
		/// read.
		/// </summary>
		public class SocketPacket
		{
			public  System.Net.Sockets.Socket m_currentSocket;
			public byte[]      dataBuffer = new byte[1024];
            public int m_clientNumber;

			public SocketPacket(System.Net.Sockets.Socket socket, int clientNumber)
			{
				m_currentSocket = socket;
				m_clientNumber = clientNumber;
			}
		}

		public void WaitForData(System.Net.Sockets.Socket soc,int clientNumber)
		{
			try
			{
				if  (mWorkerCallBack == null) 
				{
					mWorkerCallBack = new AsyncCallback (OnDataReceived);
				}
				SocketPacket theSocPkt = new SocketPacket (soc,clientNumber);
				soc.BeginReceive (theSocPkt.dataBuffer, 0,theSocPkt.dataBuffer.Length,SocketFlags.None,mWorkerCallBack,theSocPkt);
			}
			catch(SocketException se)
			{
				System.Windows.Forms.MessageBox.Show(se.Message );
			}

		}

		/// <summary>
		/// A zero-byte receive means the client closed. It is mapped to a connection reset so both
		/// cases share one cleanup: the slot is nulled and listening starts again.
		/// </summary>
		public void  OnDataReceived(IAsyncResult asyn)
		{
			SocketPacket theSockId = (SocketPacket)asyn.AsyncState ;
			try
			{
				int iRx  = 0 ; 
				iRx  = theSockId.m_currentSocket.EndReceive (asyn);
				if( iRx  > 0 )
				{
					mData = new byte[iRx];
					Array.Copy(theSockId.dataBuffer,mData,iRx);
					MyDataReceived(this, new DataReceivedEventArgs(mData));
					WaitForData(theSockId.m_currentSocket,theSockId.m_clientNumber);
				}
				else
				{
					throw new SocketException((int)SocketError.ConnectionReset);
				}
			}

			catch( ObjectDisposedException ode )
			{
				System.Diagnostics.Debugger.Log(0,"1", "\nOnDataReceived: Socket has been closed\n" + ode.Message);
			}
			catch(SocketException se)
			{
				// Other socket errors are shown, and this client's receive chain ends without
				// nulling its slot.
				if( se.ErrorCode == (int)SocketError.ConnectionReset)
				{
					string msg = "Client " + theSockId.m_clientNumber + " Disconnected" + "\n";
					// Closed, and nulled rather than removed so other clients keep their index.
					theSockId.m_currentSocket.Close();
					mWorkerSocketList[theSockId.m_clientNumber - 1] = null;
					// A new listener is needed because the old one was closed on accept.
					Connect();
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(se.Message );
				}
			}
		}

		public CommLayer_TCPServer()
		{
		}

		#endregion

		#region Common Function

		public override void Open()
		{
			// Closing first keeps Bind from failing on this instance's own earlier listener.
			if(mMainSocket!=null)
			{
				Close();
			}
			try
			{
				if(Connect())
				{
					ChangeLinkStatus(LinkStatus.Listening);
				}
			}
			catch(SocketException se)
			{
				System.Windows.Forms.MessageBox.Show(se.Message );
			}
		}

		public override void OpenWithPara(Data.LinkData data)
		{
			mLinkData = data;
			Data.TcpServerData tcpdata = (Data.TcpServerData)mLinkData;
			mPort = tcpdata.Port;
			Open();
		}

		private void CloseSockets()
		{
			if(mMainSocket!=null)
			{
				mMainSocket.Close();
			}
			Socket workerSocket = null;
			for(int i=0;i<mWorkerSocketList.Count;i++)
			{
				workerSocket = (Socket)mWorkerSocketList[i];
				if(workerSocket!=null)
				{
					workerSocket.Close();
				}
			}
			mWorkerSocketList.Clear();
			// Reset together with the list, so numbering restarts at 1 for index 0.
			mClientCount = 0;
			ChangeLinkStatus(LinkStatus.Disconnected);
		}

		#endregion

		public override void Close()
		{
			CloseSockets();
		}

		/// <summary>
		/// The range is copied once and sent to each non-null, connected worker; with pacing, each
		/// byte is a separate Send followed by a sleep. The sent counter gets count once, however
		/// many clients were sent to, and even after a SocketException.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			try
			{
				byte[] buffer2 = new byte[count];
				Array.Copy(buffer,offset,buffer2,0,count);
				Socket workerSocket = null;
				for(int i=0;i<mWorkerSocketList.Count;i++)
				{
					workerSocket = (Socket)mWorkerSocketList[i];
					if(workerSocket!=null)
					{
						if(workerSocket.Connected)
						{
							if(HasPacingBetweenBytes)
							{
								byte[] sendbytebuffer = new byte[1];
								for(int j = 0;j<count;j++)
								{
									sendbytebuffer[0] = buffer2[j];
									workerSocket.Send(sendbytebuffer);
									Thread.Sleep(PacingBetweenBytes);
								}
							}
							else
							{
								workerSocket.Send(buffer2);
							}
						}
					}
				}					
			}
			catch(SocketException se)
			{
				System.Windows.Forms.MessageBox.Show(se.Message );
			}
			mDataSentInfo.AddData(count);
		}
	}
}
