/*
 * Open opens the device, marks the link connected and starts a background thread that loops until
 * Close sets mClosed. Close stops the loop and waits for the thread to end before closing the
 * device, so no read runs after the handle is closed. Received data is raised on the reading
 * thread. OpenWithPara sets mLinkData before Open, because Open reads the serial number from it.
 */
using System;
using System.Threading;
using FTD2XX_NET;
using PrireMex.Data;

namespace PrireMex
{
	/// <summary>
	/// FTDI USB device link, opened by the device's serial number. A thread reads what arrives and
	/// raises it as received data.
	/// </summary>
	internal class FTDILayer : CommLayerBase
	{
		public FTDI Device = new FTDI();
		private Thread mReadingThread;
		/// <summary>
		/// True while no device is open. Close checks it so that a second Close skips the device,
		/// and the read loop checks it to know when to stop.
		/// </summary>
		private bool mClosed = true;

		public override void Open()
		{
			FTDI.FT_STATUS status = Device.OpenBySerialNumber(((FTDILinkData)mLinkData).SerialNo);
			if (status != FTDI.FT_STATUS.FT_OK)
				throw new Exception("Can not open FTDI device " + ((FTDILinkData)mLinkData).SerialNo + ": " + status);

			mClosed = false;
			ChangeLinkStatus(LinkStatus.Connected);
			mReadingThread = new Thread(new ThreadStart(ReadDataThread));
			mReadingThread.IsBackground = true;
			mReadingThread.Start();
		}

		public override void OpenWithPara(LinkData data)
		{
			mLinkData = data;
			Open();
		}

		/// <summary>
		/// Polls the receive queue every 10 ms until the link is closed.
		/// </summary>
		private void ReadDataThread()
		{
			while (!mClosed)
			{
				uint available = 0;
				// When nothing is waiting or the query fails, the thread sleeps 10 ms instead of
				// looping at once.
				if (Device.GetRxBytesAvailable(ref available) == FTDI.FT_STATUS.FT_OK && available > 0)
				{
					byte[] buffer = new byte[available];
					uint read = 0;
					Device.Read(buffer, available, ref read);
					if (read > 0)
					{
						// A new array sized to the bytes actually read; for example, 64 available
						// but 60 read gives 60 bytes.
						mData = new byte[read];
						Array.Copy(buffer, mData, read);
						MyDataReceived(this, new DataReceivedEventArgs(mData));
					}
				}
				else
				{
					Thread.Sleep(10);
				}
			}
		}

		public override void Close()
		{
			if (!mClosed)
			{
				mClosed = true;
				mReadingThread.Join();
				Device.Close();
			}
			// The status is set to disconnected even when the link was already closed.
			ChangeLinkStatus(LinkStatus.Disconnected);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			byte[] data = new byte[count];
			// Copies out the requested slice into its own array, because Device.Write sends from
			// the start of the array it is given.
			Array.Copy(buffer, offset, data, 0, count);
			uint written = 0;
			Device.Write(data, count, ref written);
			mDataSentInfo.AddData(count);
		}

		public override void SetDtr(bool dtr)
		{
			Device.SetDTR(dtr);
		}

		public override void SetRts(bool rts)
		{
			Device.SetRTS(rts);
		}

		public override void SetBreakStatus(bool breakStatus)
		{
			Device.SetBreak(breakStatus);
		}
	}
}
