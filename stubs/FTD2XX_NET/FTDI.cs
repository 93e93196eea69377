// Stand-in for FTD2XX_NET, the .NET wrapper of the FTDI USB device driver, which no package
// registry serves. It offers the members PrireMex calls and one attached device, serial number
// LOOPBACK1, whose output is wired back to its input: what is written can be read back.
using System;
using System.Collections.Generic;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_INVALID_HANDLE, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED, FT_IO_ERROR }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
            public string Description;
        }

        public const string LoopbackSerialNumber = "LOOPBACK1";
        /// <summary>
        /// This queue is static, so all FTDI objects share one loopback, unlike real handles, each
        /// of which is tied to its own device.
        /// </summary>
        private static readonly Queue<byte> mLoopback = new Queue<byte>();
        private bool mIsOpen;
        private bool mDtr, mRts, mBreak;

        /// <summary>
        /// This is fixed to true here; the real property reports whether the driver library loaded.
        /// </summary>
        public bool LoadLibrarySuccess { get { return true; } }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = 1;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            if (devicelist.Length < 1) return FT_STATUS.FT_IO_ERROR;
            devicelist[0] = new FT_DEVICE_INFO_NODE() { SerialNumber = LoopbackSerialNumber, Description = "Loopback stand-in" };
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            if (serialnumber != LoopbackSerialNumber) return FT_STATUS.FT_DEVICE_NOT_FOUND;
            mIsOpen = true;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            mIsOpen = false;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint rxQueue)
        {
            if (!mIsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            lock (mLoopback) rxQueue = (uint)mLoopback.Count;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Returns at once with only the queued bytes, possibly none; the real FT_Read waits for
        /// the full count until its timeout.
        /// </summary>
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            if (!mIsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            lock (mLoopback)
            {
                numBytesRead = 0;
                while (numBytesRead < numBytesToRead && mLoopback.Count > 0)
                    dataBuffer[numBytesRead++] = mLoopback.Dequeue();
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            if (!mIsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            lock (mLoopback)
            {
                for (int i = 0; i < numBytesToWrite; i++)
                    mLoopback.Enqueue(dataBuffer[i]);
            }
            numBytesWritten = (uint)numBytesToWrite;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetDTR(bool enable)
        {
            if (!mIsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            mDtr = enable;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetRTS(bool enable)
        {
            if (!mIsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            mRts = enable;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetBreak(bool enable)
        {
            if (!mIsOpen) return FT_STATUS.FT_DEVICE_NOT_OPENED;
            mBreak = enable;
            return FT_STATUS.FT_OK;
        }
    }
}
