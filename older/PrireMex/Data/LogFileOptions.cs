/*
 * Log file settings, defaulting to the folder from HelpFunction, the base name "LogFile",
 * automatic logging, and a new file each time.
 */
namespace PrireMex.Data
{
	public class LogFileOptions
	{
        public string LogFolder;
        public string LogFileName;
        public bool LogAutomatically;
        public bool LogToNewFile;

        public LogFileOptions()
        {
            LogFolder = HelpFunction.GetDefaultLogFolder();
            LogFileName = "LogFile";
            LogAutomatically = true;
            LogToNewFile = true;
        }
	}
}
