using System;
using System.Text;
using System.Diagnostics;
using PrireMex;
using System.Threading;
using PrireMex.Data;
using System.IO;
using System.Runtime.InteropServices;
using ALDEREL.ConsoleLibrary;

namespace PrireMex
{
	/// <summary>
	/// Two modes. Screen buffer mode runs the child in a hidden console owned by this process and
	/// polls its screen. Otherwise it uses redirected stdin, stdout and stderr pipes.
	/// </summary>
	class ConsoleLayer : CommLayerBase
	{
		/// <summary>
		/// use System.IO.Stream can not support textui and windows form ui,because they don't have a consle buffer
		/// so i find some library which can be used for console
		/// </summary>
		private IntPtr mStdOutHandle = new IntPtr();
		PROCESS_INFORMATION mProcessInformation = new PROCESS_INFORMATION();

		Thread mReadingThread;

		private Process mProcess;

		#region define variable
		/// <summary>
		/// mLinkData must be a ConsoleLinkData; any other LinkData throws InvalidCastException
		/// here.
		/// </summary>
		private ConsoleLinkData ConsoleLinkData
		{
			get
			{
				return (ConsoleLinkData)mLinkData;
			}
		}
		#endregion

		bool mIsRunning = false;
		/// <summary>
		/// 定义构造函数
		/// </summary>
		public ConsoleLayer()
			: base()
		{
		}

		public ConsoleLayer(LinkData linkData)
			: base()
		{
			mLinkData = linkData;
		}

		/// <summary>
		/// 打开链接
		/// </summary>
		public override void Open()
		{
			if (ConsoleLinkData.ScreenBufferMode == true)
			{
				// The child is created below with inherited handles and no creation flags, so it
				// shares this console. Its output therefore lands in the buffer read through
				// CONOUT$.
				ConsoleAPI.AllocConsole();
				mStdOutHandle = ConsoleAPI.CreateFile("CONOUT$"
					, EFileAccess.GenericRead | EFileAccess.GenericWrite
					, EFileShare.Read | EFileShare.Write
					, IntPtr.Zero
					, ECreationDisposition.OpenExisting
					, 0
					, IntPtr.Zero);
				int winHandle = ConsoleAPI.FindWindow("ConsoleWindowClass", null);
				ConsoleAPI.ShowWindow(winHandle, (int)EShowWindow.SW_HIDE);

				STARTUPINFO startupInfo = new STARTUPINFO();
				mProcessInformation = new PROCESS_INFORMATION();

				// CreateProcess needs cb set to the struct size.
				startupInfo.cb = (uint)System.Runtime.InteropServices.Marshal.SizeOf(startupInfo);

				ConsoleLinkData cld = (ConsoleLinkData)mLinkData;
				string cmdString = cld.ExePath;
				string startPath = cld.StartPath;
				// Fallback order: an empty StartPath uses the exe's folder; a folder that does not
				// exist uses the current directory.
				if (string.IsNullOrEmpty(startPath))
				{
					startPath = Path.GetDirectoryName(cmdString);
				}
				if (!Directory.Exists(startPath))
				{
					startPath = Directory.GetCurrentDirectory();
				}
				if (File.Exists(cmdString))
				{
					if (ConsoleAPI.CreateProcess(cmdString, cld.Args
						, IntPtr.Zero, IntPtr.Zero, true
						, 0
						, IntPtr.Zero
						, startPath
						, ref startupInfo
						, out mProcessInformation))
					{
						// Both handles are closed at once; Close later finds the child by
						// dwProcessId.
						ConsoleAPI.CloseHandle(mProcessInformation.hProcess);
						ConsoleAPI.CloseHandle(mProcessInformation.hThread);
						ChangeLinkStatus(LinkStatus.Connected);

						mIsRunning = true;
						mReadingThread = new Thread(new ThreadStart(ReadDataThread));
						mReadingThread.Start();
					}
				}
				else
				{
					// Only a missing file throws, after releasing the console output handle. If
					// CreateProcess fails, nothing is thrown and the status stays unchanged.
					ConsoleAPI.CloseHandle(mStdOutHandle);
					throw new Exception("File not exists.");
				}
			}
			else
			{
				// Kills a child left from an earlier Open so reopening never leaves two running.
				if (mProcess != null)
				{
					if (!mProcess.HasExited)
					{
						mProcess.Kill();
					}
				}

				ConsoleLinkData cld = (ConsoleLinkData)mLinkData;
				try
				{
					mProcess = new Process();
					string cmdString = cld.ExePath;
					ProcessStartInfo start = new ProcessStartInfo(cmdString);
					start.Arguments = cld.Args;
					start.WorkingDirectory = cld.StartPath;
					// Redirection requires UseShellExecute to be false.
					start.UseShellExecute = false;
					start.RedirectStandardOutput = true;
					start.RedirectStandardInput = true;
					start.RedirectStandardError = true;
					start.WindowStyle = ProcessWindowStyle.Hidden;
					start.CreateNoWindow = true;
					mProcess.StartInfo = start;
					mProcess.Start();
					// Base streams carry raw bytes, so no text encoding is applied in either
					// direction.
					StreamWriter = mProcess.StandardInput.BaseStream;
					StreamReader = mProcess.StandardOutput.BaseStream;
					StreamErr = mProcess.StandardError.BaseStream;

					byte[] buffer = new byte[2048];
					byte[] buffer2 = new byte[2048];

					mCallBack = new AsyncCallback(OnDataReceived);
					mCallBack2 = new AsyncCallback(OnDataReceived2);

					// Stdout and stderr are read at the same time and both feed DataReceived. Each
					// buffer is passed as state so its callback can copy from it.
					StreamReader.BeginRead(buffer, 0, 2048, mCallBack, buffer);
					StreamErr.BeginRead(buffer2, 0, 2048, mCallBack2, buffer2);
					ChangeLinkStatus(LinkStatus.Connected);
				}
				catch (Exception e)
				{
					// Cleared so IsConnected reports false after a failed start.
					mProcess = null;
					throw e;
				}
			}
		}


		#region new methods

		private void ReadDataThread()
		{
			string current = string.Empty;
			while (mIsRunning == true)
			{
				try
				{
					// Waits at most 1000 ms; the screen is read afterwards however the wait ended.
					ConsoleAPI.WaitForMultipleObjects(1, new IntPtr[] { mStdOutHandle }, false, 1000);
					if (ConsoleLinkData.ScreenBufferMode == true)
					{
						CONSOLE_SCREEN_BUFFER_INFO csbi;
						ConsoleAPI.GetConsoleScreenBufferInfo(mStdOutHandle, out csbi);

						COORD bufferSize;
						COORD bufferCoord;
						bufferCoord.X = 0;
						bufferCoord.Y = 0;
						bufferSize.X = csbi.dwSize.X;
						bufferSize.Y = csbi.dwSize.Y;

						SMALL_RECT consoleRect;
						consoleRect.Top = 0;
						consoleRect.Left = 0;
						// Reads rows 0 through the cursor row, 80 columns wide; for example,
						// cursor row 4 gives Bottom 5.
						consoleRect.Bottom=(short)(csbi.dwCursorPosition.Y+1);
						consoleRect.Right = 80 - 1;

						// Sized to the whole screen buffer, e.g. 80x300 gives 24000 cells. Rows lie
						// a buffer width apart, and the loop below reads 80 cells of each.
						CHAR_INFO[] cis = new CHAR_INFO[bufferSize.X * bufferSize.Y];
						ConsoleAPI.ReadConsoleOutput(mStdOutHandle, cis, bufferSize, bufferCoord, ref consoleRect);

						StringBuilder sb = new StringBuilder();
						for (int i = 0; i < consoleRect.Bottom; ++i)
						{
							for (int j = 0; j < 80; ++j)
							{
								sb.Append(cis[i * bufferSize.X + j].AsciiChar);
							}
							sb.AppendLine();
						}
						// An event fires only when the snapshot changes, and it carries the whole
						// screen text, not a delta.
						if (current != sb.ToString())
						{
							current = sb.ToString();
							// Characters outside ASCII become '?'.
							mData = Encoding.ASCII.GetBytes(sb.ToString());
							MyDataReceived(this, new DataReceivedEventArgs(mData));
						}
					}
					Debug.WriteLine("refresh");
				}
				catch
				{
				}
				// Errors are swallowed, so polling continues until mIsRunning is cleared.
				Thread.Sleep(10);
			}
		}
		#endregion

		/// <summary>
		/// 打开链接，带参数
		/// </summary>
		/// <param name="data">参数</param>
		public override void OpenWithPara(LinkData data)
		{
			mLinkData = data;
			Open();
		}

		/// <summary>
		/// 关闭链接
		/// </summary>
		public override void Close()
		{
			if (ConsoleLinkData.ScreenBufferMode == true)
			{
				mIsRunning = false;
				// Join waits for the current poll, up to about one second, so the handle is closed
				// only after the thread stops using it. There is no thread when the start failed.
				if (mReadingThread != null) mReadingThread.Join();
				ConsoleAPI.CloseHandle(mStdOutHandle);
				try
				{
					// The process handle was closed at start, so the child is found by id. If it
					// has already exited, the exception is only logged.
					System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById((int)mProcessInformation.dwProcessId);
					p.Kill();
				}
				catch (Exception e)
				{
					Debug.WriteLine(e.Message);
				}
			}
			else
			{
				if (mProcess != null)
				{
					if (!mProcess.HasExited)
					{
						mProcess.Kill();
					}
					mProcess = null;
				}
			}

			ChangeLinkStatus(LinkStatus.Disconnected);
		}

		/// <summary>
		/// 发送数据
		/// </summary>
		/// <param name="buffer">数据</param>
		/// <param name="offset">起始位置</param>
		/// <param name="count">长度</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (ConsoleLinkData.ScreenBufferMode == true)
			{
				// Each character of the range becomes one key-down record typed into the child's
				// console input.
				string data = Encoding.ASCII.GetString(buffer, offset, count);
				IntPtr handle = ConsoleAPI.CreateFile("CONIN$"
					, EFileAccess.GenericRead | EFileAccess.GenericWrite
					, EFileShare.Read | EFileShare.Write
					, IntPtr.Zero
					, ECreationDisposition.OpenExisting
					, 0
					, IntPtr.Zero);
				INPUT_RECORD[] input = new INPUT_RECORD[data.Length];
				for (int i = 0; i < data.Length; ++i)
				{
					input[i].EventType = (UInt16)EventType.KeyEvent;
					input[i].KeyEvent.bKeyDown = true;
					input[i].KeyEvent.wRepeatCount = 1;
					input[i].KeyEvent.wVirtualKeyCode = 0;
					input[i].KeyEvent.wVirtualScanCode = 0;
					input[i].KeyEvent.UnicodeChar = data[i];
					input[i].KeyEvent.dwControlKeyState = 0;
				}
				UInt32 writtenCount = 0;
				ConsoleAPI.WriteConsoleInput(handle, input, (uint)data.Length, out writtenCount);
				ConsoleAPI.CloseHandle(handle);
			}
			else
			{
				StreamWriter.Write(buffer, offset, count);
				// Flush so the child receives the input at once instead of when the buffer fills.
				StreamWriter.Flush();
			}
		}

		/// <summary>
		/// 查询是否连接
		/// </summary>
		public override bool IsConnected
		{
			get
			{
				bool ret = false;
				// Screen buffer mode always reports connected, even after the child exits.
				if (ConsoleLinkData.ScreenBufferMode == true)
				{
					ret = true;
				}
				else
				{
					if (mProcess != null)
					{
						ret = !mProcess.HasExited;
					}
				}
				return ret;
			}
		}
		public AsyncCallback mCallBack;
		public AsyncCallback mCallBack2;

		private Stream StreamWriter;
		private Stream StreamReader;
		private Stream StreamErr;

		/// <summary>
		/// 读取stdout数据
		/// </summary>
		/// <param name="asyn"></param>
		public void OnDataReceived(IAsyncResult asyn)
		{
			if (mCallBack == null)
			{
				mCallBack = new AsyncCallback(OnDataReceived);
			}
			int readCount = StreamReader.EndRead(asyn);
			// Zero bytes means the child closed the stream; no new read is started, so that stream
			// stops.
			if (readCount > 0)
			{
				// A fresh array per chunk, of this callback's own, so data handed to handlers is
				// never overwritten by the next read or by stderr's callback. Later reads use
				// 4096-byte buffers instead of 2048.
				byte[] data = new byte[readCount];
				Array.Copy((byte[])asyn.AsyncState, data, readCount);
				MyDataReceived(this, new DataReceivedEventArgs(data));
				byte[] buffer = new byte[4096];
				StreamReader.BeginRead(buffer, 0, 4096, mCallBack, buffer);
			}
		}
		/// <summary>
		/// 读取stderr数据
		/// </summary>
		/// <param name="asyn"></param>
		public void OnDataReceived2(IAsyncResult asyn)
		{
			if (mCallBack2 == null)
			{
				mCallBack2 = new AsyncCallback(OnDataReceived2);
			}
			int readCount = StreamErr.EndRead(asyn);
			if (readCount > 0)
			{
				byte[] data = new byte[readCount];
				Array.Copy((byte[])asyn.AsyncState, data, readCount);
				MyDataReceived(this, new DataReceivedEventArgs(data));
				byte[] buffer = new byte[4096];
				StreamErr.BeginRead(buffer, 0, 4096, mCallBack2, buffer);
			}
		}

	}

}
