/*
 * Holds one splash form in a static field from Show to Close, pumping window messages after
 * showing it and after each status change so it repaints during startup.
 */
using System;
using System.Windows.Forms;

namespace PrireMexPal
{
    /// <summary>
    /// Shows a splash form while the main window starts, with a status line.
    /// </summary>
    public static class Splasher
    {
        private static Form mSplash;

        public static void Show(Type splashType)
        {
            mSplash = (Form)Activator.CreateInstance(splashType);
            mSplash.Show();
            Application.DoEvents();
        }

        public static string Status
        {
            set
            {
                // Status text reaches only a SplashScreen; any other form, or none, ignores it.
                if (mSplash is SplashScreen)
                {
                    ((SplashScreen)mSplash).Status = value;
                    Application.DoEvents();
                }
            }
        }

        public static void Close()
        {
            if (mSplash != null)
            {
                mSplash.Close();
                mSplash = null;
            }
        }
    }
}
