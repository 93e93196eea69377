/*
 * Builds a send frame out of ordered items. Fixed items carry their own bytes, while CustomizedVar
 * items compute theirs from other items chosen by Guid. CustomizedData owns the list:
 * UpdateSummaryString and UpdateValue walk it in list order so each item can refresh its text or
 * bytes against the whole list, and Data then concatenates every item's bytes. A CustomizedVar
 * gathers the bytes of its referenced items, derives a length, checksum or counter from them, and
 * renders the result as a byte, a 16- or 32-bit integer in the chosen byte order, or decimal or
 * hex text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Collections;

namespace PrireMex.Data
{
    /// <summary>
    /// The computed value lives in the inherited mCommonData. For the counters, its Content is both
    /// the output and the previous value.
    /// </summary>
    public class CustomizedVar : CustomizedItemBase
    {
        private string mName = "var";
        private string mContentSummary = string.Empty;
        private OutputFormat mFormat = OutputFormat.Byte;
        private enumEndianess mEndianess = enumEndianess.bigEndian;
        private VarType mType = VarType.Length;
        /// <summary>
        /// The order of this array does not matter, because bytes are gathered in the list's order.
        /// </summary>
        private Guid[] mIds = new Guid[0];
        public enum OutputFormat
        {
            Byte, DecString, HexString, Word, Dword
        }
        public enum VarType
        {
            /// <summary>
            /// Content Length
            /// </summary>
            Length,
            /// <summary>
            /// Content checksum.
            /// </summary>
            Checksum,
            /// <summary>
            /// Increase by 1 every time. This property is valid only if format = Byte
            /// </summary>
            AutoIncreasement,
            /// <summary>
            /// Decrease by 1 every time. This property is valid only if format = Byte
            /// </summary>
            AutoDecreasement
        }
        public enum enumEndianess
        {
            bigEndian,
            littleEndia
        }

        /// <summary>
        /// Fixed at 1; assignments are ignored.
        /// </summary>
        public override int Repeat
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }
        public override string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }
        /// <summary>
        /// The computed bytes are sent unchanged, so SendData is the same object as CommonData.
        /// </summary>
        public override CommonData SendData
        {
            get
            {
                return CommonData;
            }
        }
        public override CommonData CommonData
        {
            get
            {
                return mCommonData;
            }
            set
            {
                mCommonData = value;
            }
        }
        public OutputFormat Format
        {
            get
            {
                return mFormat;
            }
            set
            {
                mFormat = value;
            }
        }
        public enumEndianess Endianess
        {
            get { return mEndianess; }
            set { mEndianess = value; }
        }
        public VarType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }
        /// <summary>
        /// The getter hands out the stored array itself, and the setter keeps the given array
        /// without copying it.
        /// </summary>
        public Guid[] IdCollection
        {
            get
            {
                return mIds;
            }
            set
            {
                mIds = value;
            }
        }

        #region constructor
        public CustomizedVar()
        {
            mCommonData.Format = emViewFormat.Hex;
            mFormat = OutputFormat.Byte;
        }
        /// <summary>
        /// ids is copied so that later changes to the caller's array do not alter the references.
        /// ids must not be null.
        /// </summary>
        public CustomizedVar(VarType type, Guid[] ids)
        {
            mType = type;
            mIds = new Guid[ids.Length];
            Array.Copy(ids, mIds, ids.Length);
            mCommonData.Format = emViewFormat.Hex;
            mFormat = OutputFormat.Byte;
        }
        #endregion


        #region Override Basic Function
        /// <summary>
        /// The copy keeps this item's Guid, so IdCollection entries that name it still match the
        /// copy. It also gets its own id array and CommonData.
        /// </summary>
        public override BaseData Copy()
        {
            CustomizedVar t = new CustomizedVar();
            t.IdCollection = new Guid[IdCollection.Length];
            Array.Copy(IdCollection, t.IdCollection, IdCollection.Length);
            t.mContentSummary = mContentSummary;
            t.mCommonData = (CommonData)mCommonData.Copy();
            t.Guid = this.Guid;
            t.mFormat = this.mFormat;
            t.mName = this.mName;
            t.mType = this.mType;
            t.Endianess = this.mEndianess;
            return t;
        }
        public override string[] GetItemStrings()
        {
            return new string[] { 
                mName, 
                mType.ToString(), 
                mFormat.ToString(),
                mContentSummary 
            };
        }
        #endregion

        #region Public Prepare Data
        /// <summary>
        /// For example, a Checksum var covering items named head and content gives "Checksum of
        /// head, content, ". The endianness is appended only for Word and Dword, because only their
        /// output depends on it.
        /// </summary>
        public override void UpdateSummary(CustomizedData data)
        {
            mContentSummary = mType.ToString() + " of ";
            for (int i = 0; i < data.Items.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)data.Items.DataList[i];
                if (IsInCollection(item.Guid, IdCollection))
                {
                    mContentSummary = mContentSummary + item.Name + ", ";
                }
            }
            if (mFormat == OutputFormat.Dword || mFormat == OutputFormat.Word)
                mContentSummary = mContentSummary + "Endianess : " + mEndianess.ToString();
        }
        /// <summary>
        /// Bytes are taken from the items whose Guid is in IdCollection, in list order, and read
        /// from each item's current SendData, so a referenced item must be updated first for its
        /// new value to count. For Checksum, FLETCHER keeps every byte ByteLib returns and ignores
        /// Format. The two CRC16 methods also ignore Format but honour Endianess. Any other method
        /// falls through to the general branch.
        /// </summary>
        public override void UpdateValue(CustomizedData data, Configuration config)
        {
            ArrayList dataCollection = new ArrayList();
            for (int i = 0; i < data.Items.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)data.Items.DataList[i];
                if (IsInCollection(item.Guid, IdCollection))
                {
                    dataCollection.AddRange(item.SendData.Content);
                }
            }
            if (config.Options.CheckSumMethod == ByteLib.emCheckSumMethod.FLETCHER && mType == VarType.Checksum)
            {
                mCommonData.Content = CalculateFLETCHER(data);
            }
            else if (config.Options.CheckSumMethod == ByteLib.emCheckSumMethod.CRC16CCITT && mType == VarType.Checksum)
            {
                mCommonData.Content = CalculateCRC16CCITT(data);
                // The CRC bytes come in machine order and are reversed when that is not the
                // chosen order, so the endianness choice applies even though Format is not
                // consulted.
                if ((mEndianess == enumEndianess.bigEndian) == BitConverter.IsLittleEndian)
                {
                    Array.Reverse(mCommonData.Content);
                }
            }
            else if (config.Options.CheckSumMethod == ByteLib.emCheckSumMethod.CRC16Standard && mType == VarType.Checksum)
            {
                mCommonData.Content = CalculateCRC16Standard(data);
                if ((mEndianess == enumEndianess.bigEndian) == BitConverter.IsLittleEndian)
                {
                    Array.Reverse(mCommonData.Content);
                }
            }
            else
            {
                // The number is computed as an int and then rendered by Format. A checksum here
                // keeps only the first byte of the ByteLib result.
                int value = 0;
                if (mType == VarType.Checksum)
                {
                    if (!(config.Options.CheckSumMethod == ByteLib.emCheckSumMethod.FLETCHER))
                        value = ByteLib.CheckSum((byte[])dataCollection.ToArray(typeof(byte)), config.Options.CheckSumMethod)[0];
                }
                // Length is the count of gathered bytes, e.g. 3 and 5 bytes give 8. The counters
                // read only Content[0], which holds the whole value only in Byte format. With
                // empty content they start from 0, so the first increment gives 1 and the first
                // decrement gives -1.
                if (mType == VarType.Length)
                    value = dataCollection.Count;
                // The counters step from the byte they output last.
                if (mType == VarType.AutoIncreasement || mType == VarType.AutoDecreasement)
                    value = ((mCommonData.Content.Length > 0) ? mCommonData.Content[0] : 0) + ((mType == VarType.AutoIncreasement) ? 1 : -1);

                // In the default unchecked context only the low 8 bits survive: a length of 300
                // becomes 44, and a decrement from 0 becomes 255.
                if (mFormat == OutputFormat.Byte)
                {
                    mCommonData.Content = new byte[] { (byte)value };
                }
                if (mFormat == OutputFormat.Word)
                {
                    // BitConverter uses machine byte order; the bytes are reversed when that is
                    // not the chosen order, e.g. 7 as Word is 00 07 when bigEndian.
                    mCommonData.Content = BitConverter.GetBytes((short)value);
                    if ((mEndianess == enumEndianess.bigEndian) == BitConverter.IsLittleEndian)
                        Array.Reverse(mCommonData.Content);
                }
                // Keeps the whole int in four bytes, reversed as for Word when the machine order
                // differs from the chosen one.
                if (mFormat == OutputFormat.Dword)
                {
                    mCommonData.Content = BitConverter.GetBytes((int)value);
                    if ((mEndianess == enumEndianess.bigEndian) == BitConverter.IsLittleEndian)
                        Array.Reverse(mCommonData.Content);
                }
                // Writes the decimal digits as ASCII, e.g. 12 becomes the bytes 0x31 0x32.
                if (mFormat == OutputFormat.DecString)
                {
                    string str = string.Format("{0}", value);
                    mCommonData.Content = Encoding.ASCII.GetBytes(str);
                }
                // Uses upper-case hex with no padding, e.g. 255 becomes "FF".
                if (mFormat == OutputFormat.HexString)
                {
                    string str = string.Format("{0:X}", value);
                    mCommonData.Content = Encoding.ASCII.GetBytes(str);
                }
            }
        }

        /// <summary>
        /// Gathers the referenced bytes the same way UpdateValue does and returns the full FLETCHER
        /// result.
        /// </summary>
        private byte[] CalculateFLETCHER(CustomizedData data)
        {
            ArrayList dataCollection = new ArrayList();
            for (int i = 0; i < data.Items.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)data.Items.DataList[i];
                if (IsInCollection(item.Guid, IdCollection))
                {
                    dataCollection.AddRange(item.SendData.Content);
                }
            }
            byte[] value = ByteLib.CheckSum((byte[])dataCollection.ToArray(typeof(byte)), ByteLib.emCheckSumMethod.FLETCHER);
            return value;
        }
        /// <summary>
        /// The CRC bytes are returned in the order ByteLib gives them; UpdateValue then applies
        /// Endianess.
        /// </summary>
        private byte[] CalculateCRC16Standard(CustomizedData data)
        {
            ArrayList dataCollection = new ArrayList();
            for (int i = 0; i < data.Items.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)data.Items.DataList[i];
                if (IsInCollection(item.Guid, IdCollection))
                {
                    dataCollection.AddRange(item.SendData.Content);
                }
            }
            byte[] value = ByteLib.CheckSum((byte[])dataCollection.ToArray(typeof(byte)), ByteLib.emCheckSumMethod.CRC16Standard);
            return value;
        }
        private byte[] CalculateCRC16CCITT(CustomizedData data)
        {
            ArrayList dataCollection = new ArrayList();
            for (int i = 0; i < data.Items.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)data.Items.DataList[i];
                if (IsInCollection(item.Guid, IdCollection))
                {
                    dataCollection.AddRange(item.SendData.Content);
                }
            }
            byte[] value = ByteLib.CheckSum((byte[])dataCollection.ToArray(typeof(byte)), ByteLib.emCheckSumMethod.CRC16CCITT);
            return value;
        }


        #endregion
        /// <summary>
        /// Returns the text built by the last UpdateSummary call, which stays empty until that
        /// method has run.
        /// </summary>
        public string GetDescriptionText()
        {
            return mContentSummary;
        }
    }

    public class CustomizedData : BaseData
    {
        #region Block Definition
        private BaseList mItems = new BaseList();
        public BaseList Items
        {
            get { return mItems; }
            set { mItems = value; }
        }

        #endregion

        public bool AddToList = false;
        public bool SendOnChange = false;
        public int Rate = 1;

        /// <summary>
        /// Every new instance starts with the default four-item layout, including the instances
        /// Copy creates before it replaces their items.
        /// </summary>
        public CustomizedData()
        {
            CreateDefaultCustomizedData();
        }

        /// <summary>
        /// The layout is head, Length, content, Checksum. Both vars cover only head and content, so
        /// the checksum does not include the length byte.
        /// </summary>
        public void CreateDefaultCustomizedData()
        {
            CustomizedItem e1 = new CustomizedItem("head", emViewFormat.Hex, "Header section", new byte[0]);
            CustomizedItem e2 = new CustomizedItem("content", emViewFormat.Hex, "Content", new byte[0]);
            CustomizedVar v1 = new CustomizedVar(CustomizedVar.VarType.Length, new Guid[] { e1.Guid, e2.Guid });
            CustomizedVar v2 = new CustomizedVar(CustomizedVar.VarType.Checksum, new Guid[] { e1.Guid, e2.Guid });
            mItems.AppendItem(e1);
            mItems.AppendItem(v1);
            mItems.AppendItem(e2);
            mItems.AppendItem(v2);
            UpdateSummaryString();
        }

        /// <summary>
        /// Rebuilt on every read by concatenating each item's SendData bytes in list order. For
        /// example, 2 head bytes, 1 length byte, 5 content bytes and 1 checksum byte give 9 bytes.
        /// It reflects values only as of the last UpdateValue.
        /// </summary>
        public CommonData Data
        {
            get
            {
                ArrayList dataCollection = new ArrayList();
                for (int i = 0; i < mItems.DataList.Count; i++)
                {
                    dataCollection.AddRange(
                        ((CustomizedItemBase)mItems.DataList[i]).SendData.Content
                        );
                }
                CommonData cd = new CommonData();
                cd.Name = "Customized Data";
                cd.Format = emViewFormat.Hex;
                cd.Content = (byte[])dataCollection.ToArray(typeof(byte));
                return cd;
            }
        }

        #region Override Functions
        /// <summary>
        /// The default items from the constructor are replaced by mItems.Copy(), so how deep the
        /// copy goes depends on BaseList.Copy.
        /// </summary>
        public override BaseData Copy()
        {
            CustomizedData dt = new CustomizedData();
            dt.AddToList = this.AddToList;
            dt.SendOnChange = this.SendOnChange;
            dt.Rate = this.Rate;
            dt.mItems = this.mItems.Copy();
            return dt;
        }
        public override string[] GetItemStrings()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        /// <summary>
        /// Each item rebuilds its summary against this whole object.
        /// </summary>
        public void UpdateSummaryString()
        {
            for (int i = 0; i < mItems.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)mItems.DataList[i];
                item.UpdateSummary(this);
            }
        }

        /// <summary>
        /// Items update in list order, so a var covering another var placed after it sees that
        /// var's previous bytes. In the default layout neither var covers the other.
        /// </summary>
        public void UpdateValue(Configuration config)
        {
            for (int i = 0; i < mItems.DataList.Count; i++)
            {
                CustomizedItemBase item = (CustomizedItemBase)mItems.DataList[i];
                item.UpdateValue(this, config);
            }
        }
    }
}
