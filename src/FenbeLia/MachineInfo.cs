/*
 * Reads hardware identifiers through WMI and returns each as a string: a logical disk's volume
 * serial, the MAC address of the first IP-enabled network adapter, and the ProcessorId of the
 * first processor. Other properties are only written to Debug output.
 */
using System;
using System.Security; // for CAS
using System.Diagnostics; // for permission attribute
using Microsoft.Win32; // for RegistryKey related security
using System.Management;

namespace FenbeLia
{
	/// <summary>
	/// Summary description for MachineInfo.
	/// </summary>
	public class MachineInfo
	{
        ///Get the Volume Serial of a Drive 
		public static string GetVolumeSerial(string strDriveLetter)
		{
            // A null or empty drive letter falls back to "C:", so callers such as
            // ProductInfo.Install can pass "" to get drive C:.
            if (strDriveLetter == "" || strDriveLetter == null)
            {
                strDriveLetter = "C:";
            }

            // The letter goes into a WMI object path keyed on DeviceID, so it must carry the
            // colon, e.g. "D:". Get() loads the instance's properties before they are read.
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + strDriveLetter + "\"");
            disk.Get();
            Debug.WriteLine("FreeSpace: " + disk["FreeSpace"].ToString());
            return(disk["VolumeSerialNumber"].ToString());
        }


        ///Get the MACAddress of the first enabled network adapter on the machine
        public static String GetMACAddress()
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            String MACAddress = String.Empty;
            foreach (ManagementObject mo in moc)
            {
                if (mo["MacAddress"] != null)
                {
                    Debug.WriteLine("Network Adapter Description: " + mo["Description"].ToString() + "-" + mo["MacAddress"].ToString());
                }
                // Only the first adapter with IPEnabled true sets the result. Later adapters are
                // still visited for the debug output and disposed.
                if (MACAddress == String.Empty)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        MACAddress = mo["MacAddress"].ToString();
                    }
                }
                mo.Dispose();
            }
            // Colons are stripped, so "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E". If no adapter is
            // IP-enabled, the result stays empty.
            MACAddress = MACAddress.Replace(":", "");
            return MACAddress;
        }

        ///Get the unique Identifier for the Processor
        public static String GetCPUId()
        {
            String strCPUId = String.Empty;
            String strVersionID = String.Empty;
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                Debug.WriteLine("Processor Caption: " + mo.Properties["Caption"].Value.ToString());
                Debug.WriteLine("Processor MaxClockSpeed: " + mo.Properties["MaxClockSpeed"].Value.ToString());
                // With several processor instances, only the first one's ProcessorId is kept.
                if (strCPUId == String.Empty)
                {
                    strCPUId = mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            return strCPUId;
        }
	} // end of class
}
