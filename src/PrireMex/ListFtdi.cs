/*
 * Lists attached FTDI devices through the FTD2XX_NET wrapper, returning an empty array when its
 * native library did not load.
 */
using System;
using FTD2XX_NET;
namespace PrireMex
{
	/// <summary>
	/// Summary description for ListFtdi.
	/// </summary>
	public class ListFtdi
	{
		public static FTDI.FT_DEVICE_INFO_NODE[] EnumFtdi()
		{
			FTDI mFtdi = new FTDI();
			if(mFtdi.LoadLibrarySuccess )
			{
				uint devCount=0;

				if (mFtdi.GetNumberOfDevices(ref devCount) == FTDI.FT_STATUS.FT_OK)
				{
					Console.WriteLine(devCount);
				}

				// If the count query fails, devCount stays 0 and the returned array is empty.
				FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[devCount];
				mFtdi.GetDeviceList(ftdiDeviceList);
				return ftdiDeviceList;
			}
			return new FTDI.FT_DEVICE_INFO_NODE[0];
		}
	}
}
