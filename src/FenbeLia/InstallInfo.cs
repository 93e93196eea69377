using System.Management;
using System.Security;
using System.Diagnostics; // for permission attribute
using Microsoft.Win32; // for RegistryKey related security

namespace FenbeLia
{
	public class InstallInfo
	{
        public const string STR_KEY = "SOFTWARE\\Serial Port Tool\\";
        /// <summary>
        /// Registry view for 32-bit applications on 64-bit Windows.
        /// </summary>
        public const string STR_KEY64 = "SOFTWARE\\Wow6432Node\\Serial Port Tool\\";
    }
}
