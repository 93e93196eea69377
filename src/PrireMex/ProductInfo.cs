/*
 * Holds product constants and Install. Install gathers the volume serial, MAC address and CPU id,
 * plus the build, assembly name, AppID and OS version, into an InstallInfo and passes it to
 * ALDERELReg.InstallApp. RegisterCheck calls Install when the registry has no value for the
 * current build.
 */
using FenbeLia;
using System;
using System.Reflection;
using PrireMex.info.prisania.www;

namespace PrireMex
{
	public class ProductInfo
	{
		public const string Publisher = "Sample Vendor";
		public const string ApplicationName = "Comm Operator Pal";
		public const string VersionForRegister = "0";

		/*   purchase operation    */
		public const string DefaultBuyUrl = "http://www.regnow.com/softsell/nph-softsell.cgi?item=11083-1";

		/*   function operation    */
        static public void Install()
        {
            // Fully qualified because the imported FenbeLia namespace also defines an InstallInfo.
            PrireMex.info.prisania.www.InstallInfo info = new PrireMex.info.prisania.www.InstallInfo();
            info.Volume = MachineInfo.GetVolumeSerial("");
            info.MacAddress = MachineInfo.GetMACAddress();
            info.CpuId = MachineInfo.GetCPUId();
            info.Build = HelpFunction.GetBuildVersion();
            info.AssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            info.AppID = AppID;
            info.OS = Environment.OSVersion.ToString();
            
            ALDERELReg reg = new ALDERELReg();
            reg.InstallApp(info);
        }


        /*  Const string, do not change the values below   */
        public const string AppID = "PrireMexPal";
		public const string HELP_FILENAME = "PrireMexPal.chm";
        public const string CONFIG_FILE = "PrireMexPal.cfg";
	}
}
