/*
 * Display settings for the log window, kept in public fields so XmlSerializer can store them. The
 * Color fields are marked XmlIgnore and persisted instead through string properties that convert
 * with ColorTranslator.
 */
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace PrireMex.Data
{
    public class LogWindowOptions
    {
        public enum emViewMode
        {
            RawMode = 0,
            LineMode = 1
        };

        /// <summary>
        /// LineMode is the default view; RawMode is the other choice.
        /// </summary>
        public emViewMode ViewMode = emViewMode.LineMode;

        public int TimeOutForLineBreak = 3000;

        /// <summary>
        /// A .NET custom date format; "HH" gives the hour on a 24-hour clock.
        /// </summary>
        public string TimeFormat = "HH:mm:ss";

        public bool LineBreakOnTimeout = true;
        public bool LineBreakOnCarriageReturn = false;

        public bool ShowVisibleAscIICodeOnly = false;
        public bool ShowStatusInformation = true;

        [XmlIgnore]
        public Color ColorForStatusText = Color.Black;
        /// <summary>
        /// ToHtml yields a name such as "Black" for named colors and "#RRGGBB" for others; FromHtml
        /// parses either form back when the settings are loaded.
        /// </summary>
        public string StatusColorStr
        {
            get { return ColorTranslator.ToHtml(ColorForStatusText); }
            set { ColorForStatusText = ColorTranslator.FromHtml(value); }
        }

        [XmlIgnore]
        public Color ColorForSentText = Color.Red;
        public string SendColorStr
        {
            get { return ColorTranslator.ToHtml(ColorForSentText); }
            set { ColorForSentText = ColorTranslator.FromHtml(value); }
        }


        [XmlIgnore]
        public Color ColorForRecText = Color.Blue;
        public string RecColorStr
        {
            get { return ColorTranslator.ToHtml(ColorForRecText); }
            set { ColorForRecText = ColorTranslator.FromHtml(value); }
        }

        public string SentPrompt = "Send:";

        public string RecPrompt = "Rec:";

        public string StatusPrompt = "Status:";

        public LogWindowOptions()
        {
        }
    }
}
