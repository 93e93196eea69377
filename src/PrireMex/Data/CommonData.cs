using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PrireMex.Data
{
    /// <summary>
    /// How long a WaitPeriod item waits, or the time of day a WaitTime item waits for.
    /// </summary>
    public class WaitInfo
    {
        public int WaitPeriodInMilliSeconds = 1000;
        public DateTime WaitToTime = DateTime.Now;

        public WaitInfo Copy()
        {
            return new WaitInfo() { WaitPeriodInMilliSeconds = WaitPeriodInMilliSeconds, WaitToTime = WaitToTime };
        }
    }

    /// <summary>
    /// One item to send: bytes shown as text, hex or decimal, a file, the DTR/RTS/break lines or a
    /// wait.
    /// </summary>
    public class CommonData : BaseData
    {
        public string Name = string.Empty;
        public emViewFormat Format = emViewFormat.Text;
        public byte[] Content = new byte[0];
        public string Filename = string.Empty;
        /// <summary>
        /// Indeterminate leaves that line as it is.
        /// </summary>
        public CheckState DTREnable = CheckState.Indeterminate;
        public CheckState RTSEnable = CheckState.Indeterminate;
        public CheckState BreakStatus = CheckState.Indeterminate;
        public WaitInfo WaitInfo = new WaitInfo();

        /// <summary>
        /// Bytes this item sends: the file's size for a File item, else the content's length.
        /// </summary>
        public int Length
        {
            get { return GetLength(); }
        }

        public int GetLength()
        {
            if (Format == emViewFormat.File)
                return System.IO.File.Exists(Filename) ? (int)new System.IO.FileInfo(Filename).Length : 0;
            return (Content == null) ? 0 : Content.Length;
        }

        #region Override Functions
        public override BaseData Copy()
        {
            return new CommonData()
            {
                Name = Name,
                Format = Format,
                Content = (Content == null) ? null : (byte[])Content.Clone(),
                Filename = Filename,
                DTREnable = DTREnable,
                RTSEnable = RTSEnable,
                BreakStatus = BreakStatus,
                WaitInfo = WaitInfo.Copy(),
                Comments = Comments
            };
        }

        public override string[] GetItemStrings()
        {
            return new string[] { Name, Format.ToString(), GetViewString(), Comments };
        }
        #endregion

        #region View strings
        public string GetViewString()
        {
            switch (Format)
            {
                case emViewFormat.File:
                    return Filename;
                case emViewFormat.ComStatus:
                    return string.Format("DTR: {0} RTS: {1} Break: {2}", DTREnable, RTSEnable, BreakStatus);
                case emViewFormat.WaitPeriod:
                    return WaitInfo.WaitPeriodInMilliSeconds + " ms";
                case emViewFormat.WaitTime:
                    return WaitInfo.WaitToTime.ToLongTimeString();
            }
            return GetViewString(Content, Format);
        }

        public string GetTextString()
        {
            return GetViewString(Content, emViewFormat.Text);
        }

        public string GetDecString()
        {
            return GetViewString(Content, emViewFormat.Dec);
        }

        /// <summary>
        /// Hex gives "48 69", Dec gives "72 105", any other format the bytes as ISO-8859-1 text.
        /// Null data gives an empty string.
        /// </summary>
        public static string GetViewString(byte[] data, emViewFormat format)
        {
            if (data == null)
                return string.Empty;
            if (format != emViewFormat.Hex && format != emViewFormat.Dec)
                return HelpFunction.GetISO8859Encoding().GetString(data);

            string[] items = new string[data.Length];
            for (int i = 0; i < data.Length; i++)
                items[i] = (format == emViewFormat.Hex) ? data[i].ToString("X2") : data[i].ToString();
            return string.Join(" ", items);
        }
        #endregion

        #region Parsing
        public static byte[] GetBytes(string str, emViewFormat format)
        {
            return GetBytes(str, format, "\r\n");
        }

        /// <summary>
        /// Hex and Dec text is parsed into bytes; any other format is taken as text, with each line
        /// break turned into crString.
        /// </summary>
        public static byte[] GetBytes(string str, emViewFormat format, string crString)
        {
            if (format == emViewFormat.Hex)
                return GetBytesFromHexString(str);
            if (format == emViewFormat.Dec)
                return GetBytesFromDecString(str);
            return GetBytesFromTextString(str, crString);
        }

        public static byte[] GetBytesFromTextString(string str, string crString)
        {
            return HelpFunction.ConvertStringToBytes(str, crString);
        }

        public static byte[] GetBytesFromDecString(string str)
        {
            return ParseBytes(str, 10);
        }

        public static byte[] GetBytesFromHexString(string str)
        {
            return ParseBytes(str, 16);
        }

        /// <summary>
        /// Pieces are split by spaces, commas and line breaks; each piece is one byte in the given
        /// base, and a piece that is not throws FormatException or OverflowException.
        /// </summary>
        private static byte[] ParseBytes(string str, int radix)
        {
            MatchCollection pieces = SplitPieces(str);
            byte[] data = new byte[pieces.Count];
            for (int i = 0; i < pieces.Count; i++)
                data[i] = Convert.ToByte(pieces[i].Value, radix);
            return data;
        }

        internal static MatchCollection SplitPieces(string str)
        {
            return Regex.Matches(str, @"[^\s,]+");
        }
        #endregion
    }
}
