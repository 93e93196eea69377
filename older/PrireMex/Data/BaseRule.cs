/*
 * Abstract base for user-defined rules. Each rule carries a validity flag and a name, can be
 * edited, cloned and reset, and decides through Match whether an AutoSendMessage triggers it, then
 * supplies the data to send through GetSendData. The static helpers describe a four-column list of
 * rules.
 */
using System;
using PrireMex.Data;

namespace PrireMex.Data
{
    public abstract class BaseRule : BaseData
    {
        /// <summary>
        /// The property IsRuleValid reads and writes this same field, so setting either one changes
        /// both; new rules start invalid.
        /// </summary>
        public bool IsValid = false;

        public bool IsRuleValid
        {
            get { return this.IsValid; }
            set { this.IsValid = value; }
        }

        /// <summary>
        /// rule name.
        /// </summary>
        public abstract string RuleName
        {
            get;
            set;
        }

        /// <summary>
        /// edit rule options;
        /// </summary>
        /// <returns>return modified rule</returns>
        public abstract BaseRule Edit();

        /// <returns>return copied rule</returns>
        public abstract BaseRule Clone();

        /// <summary>
        /// inform rule to perform reset.
        /// </summary>
        public virtual void Reset()
        {

        }

        public abstract bool Match(AutoSendMessage msg);
        public abstract ST_SendData GetSendData();

        public abstract String GetShowString();

        /// <summary>
        /// The header order Valid, Name, Type, Comment lines up by index with the widths from
        /// GetDefaultColumnWidths, so both arrays must change together.
        /// </summary>
        public static String[] GetHeaderStrings()
        {
            String[] strHeaders = new String[4];

            strHeaders[0] = "Valid";
            strHeaders[1] = "Name";
            strHeaders[2] = "Type";
            strHeaders[3] = "Comment";

            return strHeaders;
        }

        public static int[] GetDefaultColumnWidths()
        {
            int[] iColWidths = new int[4];
            iColWidths[0] = 70;
            iColWidths[1] = 100;
            iColWidths[2] = 100;
            iColWidths[3] = 400;
            return iColWidths;
        }
    }
}
