/*
 * Records the first run of each build in the registry and calls ProductInfo.Install on that run
 * only. A value named after the build version holds the day it was first seen, under a subkey
 * named after the assembly. OpenKey and CreateKey try the same four locations in the same order,
 * and Install is the entry point that swallows every failure.
 */
using System;
using Microsoft.Win32;

namespace PrireMex
{
	/// <summary>
	/// Summary description for RegisterCheck.
	/// </summary>
	public class RegisterCheck
	{
		/// <summary>
		/// These are the same paths as FenbeLia.InstallInfo, so keep the two in step.
		/// </summary>
		private const String STR_KEY = "SOFTWARE\\Serial Port Tool\\";
        private const String STR_KEY64 = "SOFTWARE\\Wow6432Node\\Serial Port Tool\\";

        /// <summary>
        /// Opens read-only, trying HKLM, then HKLM under Wow6432Node, then HKCU, then HKCU under
        /// Wow6432Node. Exceptions are swallowed so the next location is tried, and null comes back
        /// when none exists.
        /// </summary>
        private static RegistryKey OpenKey()
        {
            String AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            String slocation = STR_KEY + AssemblyName;

            RegistryKey key = null;

            try
            {
                key = Registry.LocalMachine.OpenSubKey(slocation, false);
            }
            catch (Exception) { }

            // Fails in Windows 7
            if (key == null)
            {
                try
                {
                    slocation = STR_KEY64 + AssemblyName;
                    key = Registry.LocalMachine.OpenSubKey(slocation, false);
                }
                catch (Exception) { }
            }

            if (key == null)
            {
                try
                {
                    slocation = STR_KEY + AssemblyName;
                    key = Registry.CurrentUser.OpenSubKey(slocation, false);
                }
                catch (Exception) { }
            }

            if (key == null)
            {
                try
                {
                    slocation = STR_KEY64 + AssemblyName;
                    key = Registry.CurrentUser.OpenSubKey(slocation, false);
                }
                catch (Exception) { }
            }

            return key;
        }

        /// <summary>
        /// Uses the same four locations as OpenKey, opened writable and created if missing. The
        /// first success wins, so where HKLM refuses the write the value lands under HKCU.
        /// </summary>
        private static RegistryKey CreateKey()
        {
            String AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            String slocation = STR_KEY + AssemblyName;

            RegistryKey key = null;

            try
            {
                key = Registry.LocalMachine.CreateSubKey(slocation);
            }
            // could be one of two exception ...
            catch (Exception){}
            
            // Fails in Windows 7
            if (key == null)
            {
                try
                {
                    slocation = STR_KEY64 + AssemblyName;
                    key = Registry.LocalMachine.CreateSubKey(slocation);
                }
                catch (Exception) { }
            }

            if (key == null)
            {
                try
                {
                    slocation = STR_KEY + AssemblyName;
                    key = Registry.CurrentUser.CreateSubKey(slocation);
                }
                catch (Exception) { }
            }

            if (key == null)
            {
                try
                {
                    slocation = STR_KEY64 + AssemblyName;
                    key = Registry.CurrentUser.CreateSubKey(slocation);
                }
                catch (Exception) { }
            }

            return key;
        }


        //
        // call from main entry to record the install and update the web site
        //
        public static void Install()
        {
            // Any exception, including one from ProductInfo.Install, is swallowed so the caller
            // carries on.
            try
            {
                String AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                BuildSHA1Expiration(AssemblyName);
            }
            catch (Exception)
            {
                // ignore error
            }
        }

        private static void BuildSHA1Expiration(String AssemblyName)
        {
            DateTime dateTimeDate = DateTime.Today;
            string strToday = dateTimeDate.ToLongDateString();
            bool bFoundToday = false;
            
            String strBuild;
            RegistryKey key;
            try
            {
                key = OpenKey();
                strBuild = HelpFunction.GetBuildVersion();
                // A missing value reads as the default "0" and counts as not found. If OpenKey
                // returned null, this line throws, the catch leaves bFoundToday false, and the key
                // gets created below.
                string strTodayRecord = key.GetValue(strBuild, "0").ToString();
                if(strTodayRecord != "0")
                   bFoundToday = true;
            }
            catch (Exception)
            {
            }

            if (!bFoundToday)
            {
                key = CreateKey();
                strBuild = HelpFunction.GetBuildVersion();
                // Stores today's date in the current culture's long date format, so each new build
                // triggers one more ProductInfo.Install. If CreateKey returned null, this throws
                // and ProductInfo.Install is skipped.
                key.SetValue(strBuild, strToday); 
                key.Close();

                // Run install of product now
                // Only need to do this install after the install.
                ProductInfo.Install();
            }
        }

	}
}
