/*
 * Runs the client end of a TCP link, first in plain mode and optionally over TLS. Open or
 * OpenWithPara sets the host and port and starts an asynchronous connect. OnConnected finishes the
 * connect, reports the status and starts a thread that polls the socket for plain data.
 * SwitchToTLS wraps the socket in an SslStream, authenticates, and moves reading to a chain of
 * asynchronous reads in WaitForData and OnDataReceived. The TLSMode and mClosed flags are shared
 * by these paths and tell the polling thread when to stand aside or stop; Write also picks its
 * stream by TLSMode.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Collections;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using PrireMex;

namespace PrireMex
{
	internal class CommLayer_TCPClient : CommLayerBase
	{
		#region TCP Function
		
		private static Hashtable certificateErrors = new Hashtable();
		IAsyncResult mResult;
		public AsyncCallback mCallBack;
		public Socket mClientSocket;
		public string Host;
		public int Port;
		public string TLSTargetHost;
		private SslStream mSSLStream;
		public NetworkStream Stream;

		/// <summary>
		/// Chooses the read and write path; while it is true the polling thread leaves the socket
		/// to the SslStream.
		/// </summary>
		public bool TLSMode = false;

		public CommLayer_TCPClient()
		{
			Host = "127.0.0.1";
			Port = 13000;
		}
		
		/// <summary>
		/// With pacing on, each byte is written and flushed on its own, with a sleep of
		/// PacingBetweenBytes after it, so a count of 3 gives three one-byte writes and three
		/// sleeps. The sent counter is raised by count once, after all the bytes are written.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			System.IO.Stream stream;
			if(TLSMode)
				stream = mSSLStream as System.IO.Stream;
			else
				stream = new NetworkStream(mClientSocket);
			if(HasPacingBetweenBytes)
			{
				for(int i=0;i<count;i++)
				{
					stream.Write(buffer, offset + i , 1);
					Thread.Sleep(PacingBetweenBytes);
					stream.Flush();
				}
			}
			else
			{
				stream.Write(buffer,offset,count);
				stream.Flush();
			}
			stream.Flush();
			mDataSentInfo.AddData(count);
		}

		public override void Open()
		{
			// A reopened link starts a new read loop in plain mode.
			mClosed = false;
			TLSMode = false;
			// Connect only starts the connection; success or failure arrives later in OnConnected,
			// which reports it through ChangeLinkStatus.
			bool result = Connect(Host,Port);
		}

		public override void OpenWithPara(Data.LinkData data)
		{
			mLinkData = data;
			// The cast needs a TcpClientData and throws InvalidCastException otherwise;
			// IPAddress.Parse below throws FormatException for a host name, before any connect
			// starts.
			Data.TcpClientData tcpdata = (Data.TcpClientData)mLinkData;
			Host = tcpdata.Ip;
			Port = tcpdata.Port;
			System.Net.IPEndPoint myPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(Host), Port);
			Open();
		}

		public override void Close()
		{
			// Set first so the polling loop, which rechecks it at least every 50 ms, can leave on
			// its own within the one-second join.
			mClosed = true;
			if (this.ReadingThread!=null)
			{
				if (ReadingThread.IsAlive)
				{
					ReadingThread.Join(1000);
					ReadingThread.Abort();
					ReadingThread = null;
				}
			}
			if(mClientSocket!=null)
				mClientSocket.Close();
			ChangeLinkStatus(LinkStatus.Disconnected);
			mClientSocket = null;
		}

		public override bool IsConnected
		{
			get
			{
				// Socket.Connected reports the state as of the last socket operation; the result
				// is false while no socket exists.
				bool status = false;
				if(mClientSocket != null)
					status = mClientSocket.Connected;
				return status;
			}
		}

		/// <summary>
		/// Runs on a thread-pool callback. A failed connect throws from EndConnect, is written to
		/// debug output and reported as Disconnected. The reading thread starts only when the
		/// socket reports connected.
		/// </summary>
		public void OnConnected(IAsyncResult asyn)
		{
			try
			{
				LinkStatus status;
				if(mClientSocket.Connected)
					status = LinkStatus.Connected;
				else
					status = LinkStatus.Disconnected;

				mClientSocket.EndConnect(asyn);
				ChangeLinkStatus(status);

				if(mClientSocket.Connected)
				{
					//OK, we give the connect back to the main program.
					Stream = new NetworkStream(mClientSocket,false);
					ReadingThread = new Thread(new ThreadStart(ReadDataThread));
					ReadingThread.Start();
				}
			
			}
			catch(Exception exception)
			{
				Debug.WriteLine(exception.ToString());
				ChangeLinkStatus(LinkStatus.Disconnected);
			}
		}

		private Thread ReadingThread = null;
		/// <summary>
		/// Shared stop flag: Open clears it, Close and the polling thread set it, and the polling
		/// thread exits once it is true.
		/// </summary>
		bool mClosed = false;

		private void ReadDataThread()
		{
			// The outer loop keeps the thread alive in TLS mode, checking once a second whether
			// TLS was dropped or the link closed; the inner loop does the plain reading.
			while (!mClosed)
			{
				while(!TLSMode && !mClosed)
				{
					try
					{
						// Poll takes microseconds: 50000 is 50 ms, so mClosed is rechecked at
						// least that often. TLSMode is checked again after the wait, so the bytes
						// of a TLS handshake begun meanwhile stay on the socket.
						if (mClientSocket.Poll(50000,SelectMode.SelectRead) && !TLSMode)
						{
							// At most 1024 bytes are taken per Receive, so longer data is raised
							// as several chunks.
							byte[] buffer = new byte[1024];
							int received = mClientSocket.Receive(buffer);
							if (received > 0)
							{
								// The bytes are copied to an exact-size array, so for 5 received
								// bytes the handlers get a 5-byte array rather than the 1024-byte
								// buffer.
								mData = new byte[received];
								Array.Copy(buffer,this.mData,received);
								MyDataReceived(this, new DataReceivedEventArgs(mData));
							}
							else
							{
								// Readable with nothing to read: the peer has closed.
								mClosed = true;
							}
						}
					}
					catch
					{
						// Any failure, such as the socket being closed by Close, ends reading and
						// leads to the disconnect below.
						mClosed = true;

					}
				}
				Thread.Sleep(1000);
			}
			Debug.Print("Enter Tls Mode");
			// Reached only once mClosed is set, whether by Close, a closed peer or a read error.
			mClientSocket.Close();
			ChangeLinkStatus(LinkStatus.Disconnected);
		}

		private bool Connect(string Ip,int Port)
		{			
			bool b=false;
			try
			{
				// The socket is IPv4 only. Only SocketException is caught here, so a
				// FormatException from Parse reaches the caller.
				mClientSocket=new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				IPAddress ipadd=IPAddress.Parse(Ip); 
				int port=Port; 
				IPEndPoint epp=new IPEndPoint(ipadd,port);
				ChangeLinkStatus(LinkStatus.Connecting);
				mClientSocket.BeginConnect(epp,new AsyncCallback( OnConnected ),mClientSocket);
			}

			catch(SocketException ex)
			{
				string s = "\nConnection failed. Please make sure the server is running.\n"+ex.Message;
				System.Windows.Forms.MessageBox.Show(s);
				b = false;
			}
			return b;
		}

		#endregion

		#region Async Read Function

		/// <summary>
		/// Starts one asynchronous read of up to 1024 bytes from the SslStream or the plain Stream.
		/// The buffer is passed as the state so OnDataReceived can copy from it. The callback
		/// delegate is built once and reused. The plain branch needs the Stream that OnConnected
		/// creates.
		/// </summary>
		public void  WaitForData()
		{
			try
			{
				if(mCallBack == null)
				{
					mCallBack = new AsyncCallback (OnDataReceived);
				}
				byte[] m_dBuffer = new byte [1024];
				if(TLSMode)
				{
					mSSLStream.BeginRead(m_dBuffer,0,1024,mCallBack,m_dBuffer);
				}
				else
				{
					Stream.BeginRead(m_dBuffer,0,1024,mCallBack,m_dBuffer);
				}
			}
			catch(SocketException se)
			{
				System.Windows.Forms.MessageBox.Show(se.Message );
			}

		}

		/// <summary>
		/// A zero-byte read means the peer closed. In plain mode it is turned into a connection
		/// reset SocketException so it takes the shared disconnect path. In TLS mode reading just
		/// stops.
		/// </summary>
		public void  OnDataReceived(IAsyncResult asyn)
		{
			try
			{
				int  iRx = 0;
				byte[] byData;
				if(TLSMode)
				{
					byData = (byte[])asyn.AsyncState;
					iRx  = mSSLStream.EndRead(asyn);
					if( iRx  > 0 )
					{
						mData = new byte[iRx];
						Array.Copy(byData,mData,iRx);
						MyDataReceived(this, new DataReceivedEventArgs(mData));
						// Re-arming after each chunk keeps exactly one read pending.
						WaitForData();
					}
				}
				else
				{
					byData = (byte[])asyn.AsyncState;
					iRx  = Stream.EndRead(asyn);
					if( iRx  > 0 )
					{
						mData = new byte[iRx];
						Array.Copy(byData,mData,iRx);
						MyDataReceived(this, new DataReceivedEventArgs(mData));
						WaitForData();
					}
					else
					{
						mClientSocket.Close();
						throw new SocketException((int)SocketError.ConnectionReset);

					}

				}
			}
			catch(ObjectDisposedException )
			{
				// Reached when the stream or socket was closed while a read was pending.
				ChangeLinkStatus(LinkStatus.Disconnected);
			}
			catch(SocketException se)
			{
				System.Windows.Forms.MessageBox.Show(se.Message );
				ChangeLinkStatus(LinkStatus.Disconnected);
			}
			catch
			{
				ChangeLinkStatus(LinkStatus.Disconnected);
			}
		}

		#endregion

		/// <summary>
		/// TLSMode is set before the SslStream exists so the polling thread stops taking handshake
		/// bytes off the socket. AuthenticateAsClient blocks until the handshake ends. On any
		/// failure TLSMode goes back to false, and the polling thread's outer loop resumes plain
		/// reading within about a second.
		/// </summary>
		public void SwitchToTLS(string targetHost)
		{
			TLSTargetHost = targetHost;
			TLSMode = true;
			NetworkStream stream = new NetworkStream(mClientSocket);
			mSSLStream = new SslStream(stream,true,new RemoteCertificateValidationCallback(ValidateServerCertificate),null);

			try
			{
				mSSLStream.AuthenticateAsClient(targetHost);
				TLSMode = true;
				WaitForData();
			}
			catch (System.Security.Authentication.AuthenticationException e)
			{
				Console.WriteLine("Exception: {0}", e.Message);
				if (e.InnerException != null)
				{
					Console.WriteLine(
						"Inner exception: {0}", e.InnerException.Message);
				}
				Console.WriteLine ("Authentication failed - closing the connection.");
				TLSMode = false;
			}
			catch (System.Exception e)
			{
				TLSMode = false;
				Debug.Print(e.Message);
			}
		}
		/// <summary>
		/// Accepts a certificate only when there are no policy errors. A name mismatch, a chain
		/// error or a missing certificate makes AuthenticateAsClient throw AuthenticationException,
		/// which SwitchToTLS handles.
		/// </summary>
		public static bool ValidateServerCertificate(
			object sender,
			X509Certificate certificate,
			X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{
			if(sslPolicyErrors == SslPolicyErrors.None)
				return true;

			Console.WriteLine("Certificate error: {0}", sslPolicyErrors);

			// Do not allow this client to communicate with unauthenticated servers.
			return false;
		}
	}
}
