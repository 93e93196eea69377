/*
 * Keeps the program's settings and data lists and moves them to and from XML with XmlSerializer.
 * Configuration.Load deserializes a second Configuration from the reader and copies its properties
 * onto the current object one at a time. It then rebuilds TabDataList by loading one BaseList per
 * path in FileTagList. CopFile is a smaller snapshot built from a Configuration plus a separate
 * send list, and it is saved and loaded in the same way. The overloads that take a file name catch
 * exceptions and return false instead of throwing, and the parameterless overloads use the path
 * from HelpFunction.GetDefaultConfigFilePath.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace PrireMex.Data
{
    /// <summary>
    /// A class to hold all serializable properties
    /// </summary>
    public class Configuration
    {
        //for common data
        //----------------------------------------------------
        private BaseList mRuleDataList = new BaseList();
        //for logFile options
        public LogFileOptions LogFile = new LogFileOptions();
        private LogWindowOptions mLogWindowOptions = new LogWindowOptions();
        private Options mOptions = new Options();
        private ViewStatus mViewStatus = new ViewStatus();
        private CommonData mInstanceData = new CommonData();
        private BaseList mSendDataList = new BaseList();
        private BaseList mLinkDataList = new BaseList();
        private BaseList mRecvDataList = new BaseList();
        /// <summary>
        /// Holds the BaseList objects read from the files named in mFileTagList. It is rebuilt by
        /// Load and is never written to XML.
        /// </summary>
        private ArrayList mTabDataList = new ArrayList();
        /// <summary>
        /// Holds file paths as strings. Load reads each entry with ToString and passes it to
        /// BaseList.LoadFromFile.
        /// </summary>
        private ArrayList mFileTagList = new ArrayList();
        //------------------------------------------------------

        private QuickLinkData mQuickLink = new QuickLinkData();

        //the buildin symbol list
        private BaseList mSymbolList = new BaseList();

        public BaseList RuleDataList
        {
            get
            {
                return mRuleDataList;
            }
            set
            {
                mRuleDataList = value;
            }
        }

        public LogWindowOptions LogWindowOptions
        {
            get
            {
                return mLogWindowOptions;
            }
            set
            {
                mLogWindowOptions = value;
            }
        }

        public Options Options
        {
            get
            {
                return mOptions;
            }
            set
            {
                mOptions = value;
            }
        }

        public ViewStatus ViewStatus
        {
            get
            {
                return mViewStatus;
            }
            set
            {
                mViewStatus = value;
            }
        }
        public CommonData InstanceData
        {
            get
            {
                return mInstanceData;
            }
            set
            {
                mInstanceData = value;
            }
        }

        public BaseList SendDataList
        {
            get
            {
                return mSendDataList;
            }
            set
            {
                mSendDataList = value;
            }
        }

        public BaseList LinkDataList
        {
            get
            {
                return mLinkDataList;
            }
            set
            {
                mLinkDataList = value;
            }
        }

        /// <summary>
        /// Left out of the XML, so a deserialized Configuration always carries the new empty list
        /// from its field initializer.
        /// </summary>
        [XmlIgnore]
        public BaseList RecvDataList
        {
            get
            {
                return mRecvDataList;
            }
            set
            {
                mRecvDataList = value;
            }
        }

        /// <summary>
        /// Left out of the XML. Load rebuilds it from FileTagList instead.
        /// </summary>
        [XmlIgnore]
        public ArrayList TabDataList
        {
            get
            {
                return mTabDataList;
            }
            set
            {
                mTabDataList = value;
            }
        }

        /// <summary>
        /// Each entry is written as a string element, which matches how Load treats the entries as
        /// file paths.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(string))]
        public ArrayList FileTagList
        {
            get
            {
                return mFileTagList;
            }
            set
            {
                mFileTagList = value;
            }
        }

        /// <summary>
        /// Passes through to the LinkData inside mQuickLink, so the serializer writes a LinkData
        /// rather than the wrapper. Setting it changes the existing wrapper in place and never
        /// replaces mQuickLink.
        /// </summary>
        public LinkData QuickLink
        {
            get
            {
                return mQuickLink.QuickLink;
            }
            set
            {
                mQuickLink.QuickLink = value;
            }
        }

        public BaseList SymbolList
        {
            get
            {
                return mSymbolList;
            }
            set
            {
                mSymbolList = value;
            }
        }

        #region Load and save Configuration to xml file
        /// <summary>
        /// Load from configuration file
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public bool Load(XmlReader reader)
        {
            bool ret = false;
            try
            {
                // A new serializer is built on every call, and the result goes into a separate
                // instance rather than into this object.
                XmlSerializer s = new XmlSerializer(typeof(Configuration));

                // If Deserialize throws here, nothing on this object has been changed yet.
                Configuration cfg = (Configuration)s.Deserialize(reader);

                //----------------------------------------
                FileTagList = cfg.FileTagList;
                // Properties are copied one by one, so a new serializable property must also be
                // copied here or Load drops it. FileTagList is assigned first because the loop
                // below reads it.
                InstanceData = cfg.InstanceData;
                LinkDataList = cfg.LinkDataList;
                this.Options = cfg.Options;
                QuickLink = cfg.QuickLink;
                // RecvDataList is XmlIgnore, so this replaces the current list with the
                // deserialized object's empty list.
                RecvDataList = cfg.RecvDataList;
                RuleDataList = cfg.RuleDataList;
                SendDataList = cfg.SendDataList;
                this.ViewStatus = cfg.ViewStatus;
                this.LogWindowOptions = cfg.LogWindowOptions;
                LogFile = cfg.LogFile;

                //Load tab data from File
                TabDataList.Clear();
                // A file that fails to load is skipped, so TabDataList can be shorter than
                // FileTagList and their indexes can differ. For example, with three tags where the
                // second file is missing, the result is two lists at indexes 0 and 1.
                for (int i = 0; i < FileTagList.Count; i++)
                {
                    BaseList tabList = new BaseList();
                    bool isLoad = tabList.LoadFromFile(FileTagList[i].ToString());
                    if (isLoad)
                    {
                        TabDataList.Add(tabList);
                    }
                }

                ret = true;
            }

            catch (Exception ex)
            {
                // This catch also covers failures from LoadFromFile. Those happen after the
                // copying above, so the properties already replaced stay replaced.
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Load from configuration file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool Load(String filename)
        {
            // A missing file returns false and leaves the current state untouched.
            if (!File.Exists(filename))
            {
                return false;
            }

            bool ret = false;
            try
            {
                // Load(XmlReader) catches its own exceptions, so the catch below mostly sees
                // failures from XmlReader.Create. The reader is closed only when no exception
                // escapes.
                XmlReader reader = XmlReader.Create(filename);
                ret = Load(reader);
                reader.Close();
            }
            catch (Exception e)
            {
                string errorMsg = String.Format("\n -------Load from XML File {0} Exception-------\n{1}", filename, e.ToString());
                return false;
            }

            return ret;
        }

        public bool Load()
        {
            string filename = HelpFunction.GetDefaultConfigFilePath();
            return Load(filename);
        }

        /// <summary>
        /// Writes this object as the root element with the writer's own settings. It does not flush
        /// or close the writer.
        /// </summary>
        public bool Save(XmlWriter writer)
        {
            bool ret = false;
            try
            {
                //Namespaces initially
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                //Namespaces of xsd,xsi
                ns.Add("", "");                       //default the empty namespace
                //Serialize the configuration object
                XmlSerializer s = new XmlSerializer(typeof(Configuration));
                // The single empty prefix/namespace pair added above stops the serializer from
                // writing xsi and xsd declarations on the root element.
                s.Serialize(writer, this, ns);
                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Save configuration file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool Save(String filename)
        {
            bool ret = false;
            // A null name throws a NullReferenceException here, outside the try block. An empty
            // name returns false without touching the disk.
            if (filename.Length == 0) return ret;

            // Indent the Xml so that humans can read it.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.OmitXmlDeclaration = true; //No need this line
            // Each attribute is written on its own indented line, and the XML declaration is left
            // out.
            settings.NewLineOnAttributes = true;
            try
            {
                // XmlWriter.Create creates or overwrites the file before serialization starts. If
                // Save(writer) fails, a partly written file can remain while the method returns
                // false.
                XmlWriter writer = XmlWriter.Create(filename, settings);
                ret = Save(writer);
                writer.Flush();
                writer.Close();

            }
            catch (Exception e)
            {
                string errorMsg = String.Format("\n -------Save to XML File {0} Exception-------\n{1}", filename, e.ToString());
                System.Diagnostics.Debug.WriteLine(errorMsg);
                ret = false;
            }
            return ret;
        }
        public bool Save()
        {
            // This is the same path Load() reads, so Save() followed by Load() round-trips the
            // settings.
            string filename = HelpFunction.GetDefaultConfigFilePath();
            return Save(filename);
        }
#endregion
    }

    /// <summary>
    /// This class holds all the configuration data for our system.
    /// </summary>
    public class CopFile
    {
        private LogWindowOptions mLogWindowOptions = new LogWindowOptions();
        private Options mOptions = new Options();
        private ViewStatus mViewStatus = new ViewStatus();
        private CommonData mInstanceData = new CommonData();
        private BaseList mSendDataList = new BaseList();
        private BaseList mRuleDataList = new BaseList();

        private QuickLinkData mQuickLink = new QuickLinkData();


        /// <summary>
        /// Takes every shared member from cfg except RuleDataList, which keeps its new empty
        /// BaseList. The send list comes from the argument rather than from cfg.SendDataList.
        /// </summary>
        public CopFile(Configuration cfg, BaseList sendDataList)
        {
            this.InstanceData = cfg.InstanceData;
            this.LogWindowOptions = cfg.LogWindowOptions;
            this.Options = cfg.Options;
            this.QuickLink = cfg.QuickLink;
            this.SendDataList = sendDataList;
            this.ViewStatus = cfg.ViewStatus;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance that Load
        /// deserializes into.
        /// </summary>
        public CopFile()
        {
        }
        public LogWindowOptions LogWindowOptions
        {
            get
            {
                return mLogWindowOptions;
            }
            set
            {
                mLogWindowOptions = value;
            }
        }

        public Options Options
        {
            get
            {
                return mOptions;
            }
            set
            {
                mOptions = value;
            }
        }

        public ViewStatus ViewStatus
        {
            get
            {
                return mViewStatus;
            }
            set
            {
                mViewStatus = value;
            }
        }
        public CommonData InstanceData
        {
            get
            {
                return mInstanceData;
            }
            set
            {
                mInstanceData = value;
            }
        }

        public BaseList SendDataList
        {
            get
            {
                return mSendDataList;
            }
            set
            {
                mSendDataList = value;
            }
        }

        public BaseList RuleDataList
        {
            get
            {
                return mRuleDataList;
            }
            set
            {
                mRuleDataList = value;
            }
        }

        public LinkData QuickLink
        {
            get
            {
                return mQuickLink.QuickLink;
            }
            set
            {
                mQuickLink.QuickLink = value;
            }
        }
        /// <summary>
        /// Save to seriall xml file
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public bool Save(XmlWriter writer)
        {
            bool ret = false;
            try
            {
                //Namespaces initially
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                //Namespaces of xsd,xsi
                ns.Add("", "");                       //default the empty namespace
                //Serialize the file object
                XmlSerializer s = new XmlSerializer(typeof(CopFile));
                // As in Configuration.Save, the empty namespace pair keeps xsi and xsd
                // declarations off the root element.
                s.Serialize(writer, this, ns);
                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// save to xml file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool Save(String filename)
        {
            bool ret = false;
            // A null name throws before the try block, and an empty name returns false. The writer
            // settings below match Configuration.Save(String).
            if (filename.Length == 0) return ret;

            // Indent the Xml so that humans can read it.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.OmitXmlDeclaration = true; //No need this line
            settings.NewLineOnAttributes = true;
            try
            {
                // The file is created before serialization, so a failed Save(writer) can leave it
                // partly written.
                XmlWriter writer = XmlWriter.Create(filename, settings);
                ret = Save(writer);
                writer.Flush();
                writer.Close();

            }
            catch (Exception e)
            {
                string errorMsg = String.Format("\n -------Save to XML File {0} Exception-------\n{1}", filename, e.ToString());
                System.Diagnostics.Debug.WriteLine(errorMsg);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Load from seriall xml file
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public bool Load(XmlReader reader)
        {
            bool ret = false;

            try
            {

                XmlSerializer s = new XmlSerializer(typeof(CopFile));
                // Deserializes into a separate instance and then copies its members onto this
                // object. If the read fails, nothing here changes.
                CopFile cfg = (CopFile)s.Deserialize(reader);

                InstanceData = cfg.InstanceData;
                this.Options = cfg.Options;
                QuickLink = cfg.QuickLink;
                SendDataList = cfg.SendDataList;
                RuleDataList = cfg.RuleDataList;
                this.ViewStatus = cfg.ViewStatus;
                this.LogWindowOptions = cfg.LogWindowOptions;

                ret = true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                ret = false;
            }


            return ret;
        }

        /// <summary>
        /// Load from xml file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool Load(String filename)
        {
            // Returns false without reading when the file does not exist. Otherwise, exceptions
            // from XmlReader.Create are caught below and also give false.
            if (!File.Exists(filename))
            {
                return false;
            }
            bool ret = false;
            try
            {
                XmlReader reader = XmlReader.Create(filename);
                ret = Load(reader);
                reader.Close();
            }
            catch (Exception e)
            {
                string errorMsg = String.Format("\n -------Load from XML File {0} Exception-------\n{1}", filename, e.ToString());
                return false;
            }
            return ret;
        }

    }
}
