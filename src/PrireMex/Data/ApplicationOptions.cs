/*
 * Holds the application's user options. Setting an interpreter path also stores it in a static
 * field of the matching script rule class, so the last value set applies program-wide. GetCRString
 * turns the hex text in CRstring into the characters to send, and Clone copies every field into a
 * new Options.
 */
using System;
using static PrireMex.ByteLib;

namespace PrireMex.Data
{


	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// Hex byte values separated by spaces or commas; GetCRString reads them.
		/// </summary>
		public string CRstring = "0D";
		public string CustomizedCRString = "0A 0D";
		public string TimeFormat = "HH:mm:ss";
		public bool IsClearContent = false;
		public bool IsAddCR = false;
		public int SendListInterval = 1;
		public int SendListIntervalUnit = 1;
		public bool IsCheckSum = false;
		public bool IsAddToList = false;
		public bool IsSendListLoop = true;
		public int QuickSendRepeatRate = 10;
		public int SendListRepeatRate = 10;
		public ByteLib.emCheckSumMethod CheckSumMethod = emCheckSumMethod.CS_FF_A_B;

		//user profile common options
		public emProfile CurrentProfile = emProfile.Standard;
		public bool HasPacingBetweenBytes =false;
		public int PacingBetweenBytes = 1;
		private string mPerlInterperterPath = string.Empty;
		private string mPythonInterperterPath = string.Empty;
		private string mRubyInterperterPath = string.Empty;
		private int mAutoSendInterval = 10;

		public string PerlInterperterPath
		{
			get
			{
				return mPerlInterperterPath;
			}
			set
			{
				mPerlInterperterPath = value;
				PerlScriptRule.PerlInterpreterPath = mPerlInterperterPath;
			}
		}

		public string PythonInterperterPath
		{
			get
			{
				return mPythonInterperterPath;
			}
			set
			{
				mPythonInterperterPath = value;
				PythonScriptRule.PythonInterpreterPath = mPythonInterperterPath;
			}
		}

		public string RubyInterperterPath
		{
			get
			{
				return mRubyInterperterPath;
			}
			set
			{
				mRubyInterperterPath = value;
				RubyScriptRule.RubyInterpreterPath = mRubyInterperterPath;
			}
		}


		public int AutoSendInterval
		{
			get
			{
				return mAutoSendInterval;
			}
			set
			{
				mAutoSendInterval = value;
			}
		}

		/// <summary>
		/// Splits CRstring on spaces and commas, skips the empty pieces left by doubled separators,
		/// and appends each piece, parsed as hex, as one char: 0D,,0A gives a carriage return then
		/// a line feed. A piece that is not hex throws FormatException, and one above FFFF throws
		/// OverflowException from Convert.ToChar.
		/// </summary>
		public string GetCRString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string[] crStr = CRstring.Split(new char[]{' ',','} );
			for(int i =0 ;i<crStr.Length;i++)
			{
				if(crStr[i]!=string.Empty)
				{
					int hexValue = Convert.ToInt32(crStr[i],16);
					sb.Append(Convert.ToChar(hexValue));
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// The private backing fields are set directly, so cloning does not rewrite the static
		/// interpreter paths on the script rule classes.
		/// </summary>
		public Options Clone()
		{
			Options option = new Options(){CRstring = CRstring,
											 CustomizedCRString = CustomizedCRString,
											 TimeFormat = TimeFormat,
											 IsClearContent = IsClearContent,
											 IsAddCR = IsAddCR,
											 SendListInterval = SendListInterval,
											 SendListIntervalUnit = SendListIntervalUnit,
											 IsCheckSum = IsCheckSum,
											 IsAddToList = IsAddToList,
											 IsSendListLoop = IsSendListLoop,
											 QuickSendRepeatRate = QuickSendRepeatRate,
											 SendListRepeatRate = SendListRepeatRate,
											 CheckSumMethod = CheckSumMethod,
											 CurrentProfile = CurrentProfile,
											 HasPacingBetweenBytes = HasPacingBetweenBytes,
											 PacingBetweenBytes = PacingBetweenBytes,
											 mPerlInterperterPath = mPerlInterperterPath,
											 mPythonInterperterPath = mPythonInterperterPath,
											 mRubyInterperterPath = mRubyInterperterPath,
											 mAutoSendInterval = mAutoSendInterval};

			return option; 
		}

	}

	public class SendFileOption
	{
		public string LocalFile = string.Empty;
		public string RemtoeFile = string.Empty;

		public SendFileOption Clone()
		{
			return new SendFileOption(){LocalFile = LocalFile,
										   RemtoeFile = RemtoeFile};
		}
	}

}
