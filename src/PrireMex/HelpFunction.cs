using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireMex
{
	/// <summary>
	/// Paths, versions and conversions shared by the library and the programs.
	/// </summary>
	public static class HelpFunction
	{
		/// <summary>
		/// The folder the program runs from.
		/// </summary>
		public static string GetCurrentPath()
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}

		public static string GetDefaultLogFolder()
		{
			return Path.Combine(GetCurrentPath(), "Log");
		}

		public static string GetDefaultConfigFilePath()
		{
			return Path.Combine(GetCurrentPath(), ProductInfo.CONFIG_FILE);
		}

		public static string GetHelpPath()
		{
			return Path.Combine(GetCurrentPath(), ProductInfo.HELP_FILENAME);
		}

		public static string GetBuildVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		/// <summary>
		/// ISO-8859-1 maps each byte 0-255 to one char and back, so binary data passes unchanged.
		/// </summary>
		public static Encoding GetISO8859Encoding()
		{
			return Encoding.GetEncoding("iso-8859-1");
		}

		/// <summary>
		/// Each line break ("\r\n", "\r" or "\n") becomes crString, then the text is encoded as
		/// ISO-8859-1.
		/// </summary>
		public static byte[] ConvertStringToBytes(string str, string crString)
		{
			string text = Regex.Replace(str, "\r\n|\r|\n", m => crString);
			return GetISO8859Encoding().GetBytes(text);
		}

		public static string TimeToStringLong(DateTime time)
		{
			return time.ToString("HH:mm:ss.fff");
		}

		/// <summary>
		/// Where the first bad piece of a Hex or Dec text is.
		/// </summary>
		public class ValidateResult
		{
			public bool IsValid = true;
			public int StartPosition;
			public int Length;
		}

		/// <summary>
		/// Each piece of a Hex or Dec text must be one byte in that base; Text and the other
		/// formats are always valid.
		/// </summary>
		public static ValidateResult CheckInput(string text, Data.emViewFormat format)
		{
			ValidateResult result = new ValidateResult();
			if (format != Data.emViewFormat.Hex && format != Data.emViewFormat.Dec)
				return result;

			foreach (Match piece in Data.CommonData.SplitPieces(text))
			{
				try
				{
					Convert.ToByte(piece.Value, (format == Data.emViewFormat.Hex) ? 16 : 10);
				}
				catch (Exception)
				{
					result.IsValid = false;
					result.StartPosition = piece.Index;
					result.Length = piece.Length;
					break;
				}
			}
			return result;
		}
	}
}
