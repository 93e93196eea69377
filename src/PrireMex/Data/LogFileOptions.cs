/*
 * Default log file settings: the folder comes from HelpFunction, the name is LogFile, and
 * automatic and new-file logging are on. A web interface port defaults to 8080.
 */
namespace PrireMex.Data
{
	/// <summary>
	/// Summary description for LogFileOption.
	/// </summary>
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

	public class WebInterfaceOptions
	{
		public int Port = 8080;

		public WebInterfaceOptions()
		{
			 
		}
	}
}
