using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace PrireMex
{
	internal class ComPortInfo
	{
		/// <summary>
		/// Declared as a class, so it is passed by reference to native code; cbSize must hold the
		/// managed layout size, or SetupAPI rejects the call.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class SP_DEVINFO_DATA
		{
			internal int cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
			internal Guid classGuid = Guid.Empty; // temp
			internal int devInst = 0; // dumy
			internal IntPtr reserved = IntPtr.Zero; // pointer-sized natively
		}

		[StructLayout(LayoutKind.Sequential)]
		internal class SP_DEVICE_INTERFACE_DATA
		{
			internal int cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DATA));
			internal Guid interfaceClassGuid = Guid.Empty; // temp
			internal int flags = 0;
			internal IntPtr reserved = IntPtr.Zero; // pointer-sized natively
		} 

		/// <summary>
		/// Pack = 2 with a short placeholder marks where the variable-length device path starts;
		/// the real data has to go in a buffer allocated to the required size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
		{
			internal int cbSize;
			internal short devicePath;
		}

		internal struct DISK_EXTENT
		{
			internal int DiskNumber;
			internal long StartingOffset;
			internal long ExtentLength;
		}

		
		#region Constants

		internal const int WM_DEVICECHANGE = 0x0219;

		internal const int INVALID_HANDLE_VALUE = -1;

		internal const int GENERIC_READ = unchecked((int)0x80000000);
		internal const int FILE_SHARE_READ = 0x00000001;
		internal const int FILE_SHARE_WRITE = 0x00000002;
		internal const int OPEN_EXISTING = 0x00000003;

		/// <summary>
		/// Win32 error codes that SetupAPI functions report through GetLastError.
		/// </summary>
		internal const int ERROR_NO_MORE_ITEMS = 259;
		internal const int ERROR_INSUFFICIENT_BUFFER = 122;
		internal const int ERROR_INVALID_DATA = 13;

		internal const string GUID_DEVINTERFACE_VOLUME = "53f5630d-b6bf-11d0-94f2-00a0c91efb8b";
		internal const string GUID_DEVINTERFACE_DISK = "53f56307-b6bf-11d0-94f2-00a0c91efb8b";
		internal const string GUID_DEVINTERFACE_COMPORT = "86e0d1e0-8089-11d0-9ce4-08003e301f73";
		internal const string GUID_DEVINTERFACE_MODEM = "2C7089AA-2E0E-11D1-B114-00C04FC2AAE4";

		internal const int IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS = 0x00560000;

		internal const int DIGCF_PRESENT = (0x00000002);
		internal const int DIGCF_DEVICEINTERFACE = (0x00000010);
		// Device registry property codes
		// (Codes marked as read-only (R) may only be used for
		// SetupDiGetDeviceRegistryProperty)
		//
		// These values should cover the same set of registry properties
		// as defined by the CM_DRP codes in cfgmgr32.h.
		//
		// Note that SPDRP codes are zero based while CM_DRP codes are one based!
		//
		internal const int SPDRP_DEVICEDESC = (0x00000000); // DeviceDesc (R/W)
		internal const int SPDRP_CAPABILITIES = (0x0000000F); // Capabilities (R/W)
		internal const int SPDRP_CLASS = (0x00000007); // Class (R--tied to ClassGUID)
		internal const int SPDRP_CLASSGUID = (0x00000008); // ClassGUID (R/W)
		internal const int SPDRP_FRIENDLYNAME = (0x0000000C); // FriendlyName (R/W)
		#endregion


		#region DLLImports

		[DllImport("kernel32", SetLastError=true, CharSet=CharSet.Auto)]
		internal static extern bool GetVolumeNameForVolumeMountPoint(
			string volumeName,
			StringBuilder uniqueVolumeName,
			int uniqueNameBufferCapacity);

		[DllImport("Kernel32.dll", SetLastError=true)]
		internal static extern IntPtr CreateFile(
			string lpFileName,
			int dwDesiredAccess,
			int dwShareMode,
			IntPtr lpSecurityAttributes,
			int dwCreationDisposition,
			int dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		[DllImport("Kernel32.dll", SetLastError=true)]
		internal static extern bool DeviceIoControl(
			IntPtr hDevice,
			int dwIoControlCode,
			IntPtr lpInBuffer,
			int nInBufferSize,
			IntPtr lpOutBuffer,
			int nOutBufferSize,
			out int lpBytesReturned,
			IntPtr lpOverlapped);

		[DllImport("Kernel32.dll", SetLastError=true)]
		internal static extern bool CloseHandle(
			IntPtr hObject);


		[DllImport("setupapi.dll")]
		internal static extern int CM_Get_Parent(
			ref int pdnDevInst,
			int dnDevInst,
			int ulFlags);

		[DllImport("setupapi.dll")]
		internal static extern int CM_Get_Device_ID(
			int dnDevInst,
			StringBuilder buffer,
			int bufferLen,
			int ulFlags);

		internal enum PNP_VETO_TYPE
		{
			Ok,
			TypeUnknown,
			LegacyDevice,
			PendingClose,
			WindowsApp,
			WindowsService,
			OutstandingOpen,
			Device,
			Driver,
			IllegalDeviceRequest,
			InsufficientPower,
			NonDisableable,
			LegacyDriver
		};

		[DllImport("setupapi.dll")]
		internal static extern int CM_Request_Device_Eject(
			int dnDevInst,
			out PNP_VETO_TYPE pVetoType,
			StringBuilder pszVetoName,
			int ulNameLength,
			int ulFlags);

		[DllImport("setupapi.dll", EntryPoint="CM_Request_Device_Eject")]
		internal static extern int CM_Request_Device_Eject_NoUi(
			int dnDevInst,
			IntPtr pVetoType,
			StringBuilder pszVetoName,
			int ulNameLength,
			int ulFlags);


		[DllImport("setupapi.dll")]
		internal static extern IntPtr SetupDiGetClassDevs(
			ref Guid classGuid,
			int enumerator,
			IntPtr hwndParent,
			int flags);

		[DllImport("setupapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
		internal static extern bool SetupDiEnumDeviceInterfaces(
			IntPtr deviceInfoSet,
			SP_DEVINFO_DATA deviceInfoData,
			ref Guid interfaceClassGuid,
			int memberIndex,
			SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

		[DllImport("setupapi.dll")]
		internal static extern bool SetupDiOpenDeviceInfo(
			IntPtr deviceInfoSet,
			string deviceInstanceId,
			IntPtr hwndParent,
			int openFlags,
			SP_DEVINFO_DATA deviceInfoData);

		[DllImport("setupapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr SetupDiOpenDevRegKey(
			IntPtr deviceInfoSet,
			SP_DEVINFO_DATA deviceInfoData,
			int scope,
			int hwProfile,
			int parameterRegistryValueKind,
			int samDesired);

		[DllImport("setupapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
		internal static extern bool SetupDiGetDeviceInterfaceDetail(
			IntPtr deviceInfoSet,
			SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
			IntPtr deviceInterfaceDetailData,
			int deviceInterfaceDetailDataSize,
			ref int requiredSize,
			SP_DEVINFO_DATA deviceInfoData);

		[DllImport("setupapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
		internal static extern bool SetupDiGetDeviceRegistryProperty(            
			IntPtr deviceInfoSet,
			SP_DEVINFO_DATA deviceInfoData,
			int property,
			out int propertyRegDataType,
			IntPtr propertyBuffer,
			int propertyBufferSize,
			out int requiredSize);

		[DllImport("setupapi.dll")]
		internal static extern uint SetupDiDestroyDeviceInfoList(
			IntPtr deviceInfoSet);

		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Unicode)]
		private static extern int RegQueryValueEx(
			IntPtr hKey,
			string lpValueName,
			int lpReserved,
			out uint lpType,
			StringBuilder lpData,
			ref uint lpcbData);

		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Unicode)]
        private static extern int RegCloseKey(
		    IntPtr hKey);

		#endregion

		#region Member functions
		/// <summary>
		/// Reads the "PortName" value from the device's hardware registry key; returns empty when
		/// the key cannot be opened or the read fails.
		/// </summary>
		internal static string GetPortName(IntPtr _deviceInfoSet, SP_DEVINFO_DATA devData)
		{
			if (devData == null) throw new ArgumentNullException("devData");
			string ret = string.Empty;

			int DICS_FLAG_GLOBAL = 0x00000001;
			int DIREG_DEV = 0x00000001;
			int KEY_READ = 0x00020019;

			IntPtr hDeviceRegistryKey = SetupDiOpenDevRegKey(_deviceInfoSet, devData, DICS_FLAG_GLOBAL, 0, DIREG_DEV, KEY_READ);
			// Compared through ToInt64, which holds a handle of either process width.
			if (hDeviceRegistryKey.ToInt64() != INVALID_HANDLE_VALUE)
			{
				// lpcbData is a byte count: 256 bytes are the builder's 128 UTF-16 characters.
				StringBuilder sb = new StringBuilder(128);
				uint size = 256;
				uint lpType;
				int res = RegQueryValueEx(hDeviceRegistryKey, "PortName", 0, out lpType, sb, ref size);
				if (res == 0)
				{
					ret = sb.ToString();
				}
				RegCloseKey(hDeviceRegistryKey);
			}
			return ret;
		}

		/// <summary>
		/// Get a registry property of the serial device, such as its friendly name
		/// </summary>
		/// <param name="devData"></param>
		/// <param name="property"></param>
		/// <returns></returns>
		internal static string GetProperty(IntPtr _deviceInfoSet, SP_DEVINFO_DATA devData, int property, string defaultValue)
		{
			if (devData == null) throw new ArgumentNullException("devData");

			int type = 0;
			int requiredSize;
			int bufferSize = 1024; //enough space for buffer
			IntPtr buffer = Marshal.AllocHGlobal(bufferSize);

			if (false == SetupDiGetDeviceRegistryProperty(_deviceInfoSet, devData, property, out type, buffer, bufferSize, out requiredSize))
			{
				// Freeing the buffer before GetLastWin32Error is allowed, because that call
				// returns the error saved right after the P/Invoke.
				Marshal.FreeHGlobal(buffer);
				int error = Marshal.GetLastWin32Error();
				return defaultValue;
			}

			string ret = Marshal.PtrToStringAuto(buffer);
			Marshal.FreeHGlobal(buffer);
			return ret;

		}

		public struct SerialDeviceInfo
		{
			public string FriendName;
			public string PortName;
		}

		//Enumerate all serial ports by class guid
		private static SerialDeviceInfo[] EnumSerialPortsInfo(Guid deviceGuid)
		{
			ArrayList serialPortsInfoList = new ArrayList();
			IntPtr hdwSerial = IntPtr.Zero;
			try
			{
				//Find all present devices that expose the interface guid
				hdwSerial = SetupDiGetClassDevs(ref deviceGuid,
					0,
					IntPtr.Zero,
					DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);

				if (hdwSerial.ToInt64() != INVALID_HANDLE_VALUE)
				{
					bool found = true;
					int memberIndex = 0;
					// Index-based enumeration: the loop stops at the first index
					// SetupDiEnumDeviceInterfaces rejects, normally with ERROR_NO_MORE_ITEMS.
					while (found)
					{
						//Create a place to store device interface data
						SP_DEVICE_INTERFACE_DATA did = new SP_DEVICE_INTERFACE_DATA();

						//Enumerate a device interface, starting at index 0
						found = SetupDiEnumDeviceInterfaces(hdwSerial, null, ref deviceGuid, memberIndex, did);
						if (found)
						{
							SP_DEVINFO_DATA deviceData = new SP_DEVINFO_DATA();
							int requiredSize = 0;
							// A zero-size buffer is passed only to fill deviceData and get the
							// required size. The call is expected to fail with
							// ERROR_INSUFFICIENT_BUFFER; success here would be unexpected.
							if (SetupDiGetDeviceInterfaceDetail(hdwSerial, did, IntPtr.Zero, 0, ref requiredSize, deviceData))
							{
								throw new Win32Exception(Marshal.GetLastWin32Error());
							}

							string friendName = GetProperty(hdwSerial, deviceData, SPDRP_FRIENDLYNAME, "");
							string portName = GetPortName(hdwSerial, deviceData);
							
							// Devices without a PortName value, for example some modems, are left
							// out of the list.
							if(portName!=string.Empty)
							{
								SerialDeviceInfo info;
								info.FriendName = friendName;
								info.PortName = portName;
								// Cook the friendly name: For builtin serial ports under Win2000, the friendly name
								// is always 'Communications Port'.
								info = ProcessFriendName(info);
								serialPortsInfoList.Add(info);
							}
						}
						memberIndex++;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Also runs when the handle is invalid or the loop throws; skipped only when
				// SetupDiGetClassDevs itself threw.
				if (hdwSerial != IntPtr.Zero)
					SetupDiDestroyDeviceInfoList(hdwSerial);
			}

			return (SerialDeviceInfo[])serialPortsInfoList.ToArray(typeof(SerialDeviceInfo));
 

		}
		//
		// Cook the friendly name: For builtin serial ports under Win2000, the friendly name
		// is always 'Communications Port'.
		//
		private static SerialDeviceInfo ProcessFriendName(SerialDeviceInfo info)
		{
			//Lower case comparison
			string lowerFriendName = info.FriendName.ToLower();
			string lowerPortName  = info.PortName.ToLower();

			//Append the port name when the friendly name does not contain it
			if (!lowerFriendName.Contains(lowerPortName))
			{
				info.FriendName = String.Format("{0} ({1})", info.FriendName, info.PortName);
			}
			return info;

		}
		#endregion
		#region "Static funtion of this class"
		/// <summary>
		/// Enumerate all serial ports information
		/// </summary>
		/// <returns></returns>
		public static SerialDeviceInfo[] EnumAllSerialPortsInfo()
		{
			//Enumerate serial ports by CommPort class guid, this is what we want
			Guid comPortGuid = new Guid(ComPortInfo.GUID_DEVINTERFACE_COMPORT);
			SerialDeviceInfo[] serialDeviceInfo1 = EnumSerialPortsInfo(comPortGuid);


			//Enumerate serial ports by Modem class guid
			Guid modemGuid = new Guid(ComPortInfo.GUID_DEVINTERFACE_MODEM);
			SerialDeviceInfo[] serialDeviceInfo2 = EnumSerialPortsInfo(modemGuid);

			ArrayList result = new ArrayList();
			result.AddRange(serialDeviceInfo1);
			result.AddRange(serialDeviceInfo2);

			return  (SerialDeviceInfo[])result.ToArray(typeof(SerialDeviceInfo));
		}
		/// <summary>
		/// Port names in the same order as EnumAllSerialPortsInfo, and possibly repeated.
		/// </summary>
		public static  string[] EnumSerialPorts()
		{
			SerialDeviceInfo[] AllPortInfo = EnumAllSerialPortsInfo();
			string[] allPortNames = new string[AllPortInfo.Length];
			for(int i=0; i<AllPortInfo.Length; i++)
			{
				allPortNames[i] = AllPortInfo[i].PortName;
			}

			return allPortNames ;
		
		}
		#endregion

	}
}
