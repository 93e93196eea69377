/*
 * Display settings for the log window. The three colours are XmlIgnore; they are stored as HTML
 * colour strings through the SendColorStr, StatusColorStr and RecColorStr properties, which
 * XmlSerializer can handle.
 */
using System.Xml.Serialization;
using System.Drawing;

namespace PrireMex.Data
{
	public class LogWindowOptions
	{
		public enum emViewMode
		{
			RawMode,
			LineMode
		}

		public emViewMode ViewMode = emViewMode.LineMode;
		public int TimeOutForLineBreak = 3000;
		public string TimeFormat = "HH:mm:ss";
		public bool LineBreakOnTimeout = true;
		public bool LineBreakOnCarriageReturn = false;
		public bool ShowVisibleAscIICodeOnly = false;
		public bool ShowStatusInformation = true;

		[XmlIgnore]
		public Color ColorForStatusText = Color.Black;

		[XmlIgnore]
		public Color ColorForSentText = Color.Red;

		[XmlIgnore]
		public Color ColorForRecText = Color.Blue;

		public string SentPrompt = "Send:";
		public string RecPrompt = "Rec:";
		public string StatusPrompt = "Status:";


		/// <summary>
		/// ToHtml gives a name for named colours, so the default red becomes Red, and #RRGGBB
		/// otherwise; FromHtml reads either form back.
		/// </summary>
		public string SendColorStr
		{
			get
			{
				return System.Drawing.ColorTranslator.ToHtml(ColorForSentText);
			}
			set
			{
				ColorForSentText = ColorTranslator.FromHtml(value);
			}


		}

		public string StatusColorStr
		{
			get
			{
				return System.Drawing.ColorTranslator.ToHtml(ColorForStatusText);
			}
			set
			{
				ColorForStatusText = ColorTranslator.FromHtml(value);
			}
		}

		public string RecColorStr
		{
			get
			{
				return System.Drawing.ColorTranslator.ToHtml(ColorForRecText);
			}
			set
			{
				ColorForRecText = ColorTranslator.FromHtml(value);
			}
		}

	}
}
