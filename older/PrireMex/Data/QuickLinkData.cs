using System.Drawing.Drawing2D;

namespace PrireMex.Data
{
	/// <summary>
	/// Holds a single LinkData for a quick link; it stays null until assigned through QuickLink.
	/// </summary>
	public class QuickLinkData
	{
        private LinkData mQuickLink;
        public LinkData QuickLink
        {
            get { return mQuickLink; }
            set { mQuickLink = value; }
        }

        public QuickLinkData()
        {
            mQuickLink = null;
        }
	}
}
