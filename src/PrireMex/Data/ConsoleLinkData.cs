/*
 * Describes a console link by the executable to run, a start path, arguments and a screen-buffer
 * flag, and renders it as list and status text.
 */
using System;
using System.Text;

namespace PrireMex.Data
{
    public class ConsoleLinkData : LinkData
    {
        public string ExePath = "ConsoleTest.exe";
        public string StartPath;
        public string Args;
        public bool ScreenBufferMode;

        /// <summary>
        /// Copies the four console fields; LinkName is not among them.
        /// </summary>
        public override BaseData Copy()
        {
            return new ConsoleLinkData()
            {
                ExePath = this.ExePath,
                StartPath = this.StartPath,
                Args = this.Args,
                ScreenBufferMode = this.ScreenBufferMode
            }; 
        }

        /// <summary>
        /// The " (S)" suffix marks screen-buffer mode, e.g. "ConsoleTest.exe (S)".
        /// </summary>
        public override string GetCommentString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(ExePath);
            if (ScreenBufferMode)
            {
                sb.Append(" (S)");
            }
            return sb.ToString();
        }

        public override string[] GetItemStrings()
        {
            return new string[] { LinkName, Type.ToString(), GetCommentString() };
        }

        /// <summary>
        /// For example "name | Console | ConsoleTest.exe"; the arguments and the start path are not
        /// shown.
        /// </summary>
        public override string GetStatusString()
        {
            string str = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(LinkName);
            sb.Append(" | ");
            sb.Append(Type);
            sb.Append(" | ");
            sb.Append(ExePath);
            return sb.ToString();
        }


        public override string ToString()
        {
            return base.ToString();
        }

        public override LinkType Type
        {
            get { return LinkType.Console; }
        }
    }
}
