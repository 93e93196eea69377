/*
 * Keeps an ordered, untyped list of BaseData items and moves it to and from files. Loading picks a
 * reader by file extension: .txt, .dec and .hex files turn each line into a CommonData item parsed
 * in that format, and any other file is read as XML by XmlSerializer on BaseList itself. Saving
 * mirrors this for .txt and XML only. The file-level methods catch exceptions from reading,
 * parsing and writing and return false. Each loader clears the list before reading, so a failed
 * load can leave the list empty or partly filled.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text;

using System.Windows.Forms;

namespace PrireMex.Data
{

    /// <summary>
    /// XmlSerializer writes the public DataList field as one element per item, named after that
    /// item's concrete type; an item whose type is not among the listed attributes makes
    /// serialization throw.
    /// </summary>
    public class BaseList
    {
        // even GroupRule may have heterogeneous child elements; they may be GroupRule and SingleRule or further GroupRule.
        //just add some xml element tag here. the following case is in function SaveToXmlStream()
        [XmlElement(Type = typeof(UdpData))]
        [XmlElement(Type = typeof (GroupRule))] 
        [XmlElement(Type = typeof(SingleRule))]  
        [XmlElement(Type = typeof(PlugInRule))]
        [XmlElement(Type = typeof(EchoRule))]
        [XmlElement(Type = typeof(PerlScriptRule))]
        [XmlElement(Type = typeof(RubyScriptRule))]
        [XmlElement(Type = typeof(PythonScriptRule))]
        [XmlElement(Type = typeof(UserExeRule))]
        [XmlElement(Type = typeof(CommonData))]
        [XmlElement(Type = typeof(PortData))]
        public ArrayList DataList = new ArrayList();

        //constructor
        public BaseList()
        {
            DataList = new ArrayList();
        }
        public BaseList(ArrayList dataList)
        {
            // Keeps the caller's ArrayList itself rather than a copy, so later edits through
            // either reference show up in both.
            DataList = dataList;
        }
        // public methods-----------------------

        //get item
        public BaseData GetItem(int index)
        {
            // Casts without checking, so a non-BaseData element throws InvalidCastException and an
            // index outside 0..Count-1 throws ArgumentOutOfRangeException.
            return (BaseData)DataList[index];
        }

        // get the base data class name, assume all items have same class name
        public string GetTagString()
        {
            if (IsEmpty())
                return "ItemCollection";

            // Only the first item is inspected; the other items do not affect the tag.
            Type t = GetItem(0).GetType();

            // Every BaseRule subtype maps to "BaseRuleCollection" and every LinkData subtype to
            // "LinkDataCollection", so sibling types share one tag.
            if (t.IsSubclassOf(typeof(BaseRule)))
                t = typeof(BaseRule);

            if (t.IsSubclassOf(typeof(LinkData)))
                t = typeof(LinkData);

            // An item whose type is exactly BaseRule or LinkData also ends up as
            // BaseRuleCollection or LinkDataCollection, because the type name is used as is.
            return (t.Name + "Collection");
        }

        //copy the list, each item by its own Copy()
        public BaseList Copy()
        {
            // The result is a fresh ArrayList holding whatever each item's Copy returns, in the
            // same order, so reordering or clearing it leaves this list untouched.
            BaseList list = new BaseList();
            for (int i = 0; i < DataList.Count; i++)
                list.AppendItem(GetItem(i).Copy());
            return list;
        }

        //is the List empty
        public bool IsEmpty()
        {
            return DataList.Count == 0;
        }

        //get Item count
        public int GetItemCount()
        {
            return DataList.Count;
        }

        //append an item
        public void AppendItem(BaseData data)
        {
            DataList.Add(data);
        }

        //delete an item
        public void DeleteItem(int index)
        {
            DataList.RemoveAt(index);
        }

        //clear all items
        public void Clear()
        {
            DataList.Clear();
        }

        //insert an item
        public void InsertItem(int index, BaseData data)
        {
            DataList.Insert(index, data);
        }

        //replace an item with new one
        public void ReplaceItem(int index, BaseData data)
        {
            // The index must point at an existing item, since RemoveAt runs first; inserting at
            // the same index keeps the new item in the old one's position.
            DataList.RemoveAt(index);
            DataList.Insert(index, data);
        }

        //move up
        public void MoveUp(int index)
        {
            if (index <= 0)
                return;
            // Moves the predecessor below the item rather than moving the item itself: for [A,B,C]
            // and index 2, B is removed to give [A,C] and reinserted at 2 to give [A,C,B], so the
            // item now sits at index-1.
            BaseData d = (BaseData)DataList[index - 1];
            DataList.RemoveAt(index - 1);
            DataList.Insert(index, d);
        }

        //move down
        public void MoveDown(int index)
        {
            // Index -1 is treated as no selection, and the last item cannot move further down.
            if ((index >= (DataList.Count - 1)) || (index == -1))
                return;

            // For [A,B,C] and index 0, B is removed to give [A,C] and inserted at 0 to give
            // [B,A,C], so the item moves to index+1.
            BaseData d = (BaseData)DataList[index + 1];
            DataList.RemoveAt(index + 1);
            DataList.Insert(index, d);
        }

        // this method called from Form
        public bool LoadFromFile(string fileName)
        {
            bool ret = false;
            // Lower-casing makes the match case-insensitive, so ".TXT" is read as text; a file
            // with no extension or an unknown one falls through to the XML reader.
            string ext = Path.GetExtension(fileName).ToLower();
            if (ext == ".txt")
                ret = LoadSendDataFromTxtFile(fileName);
            else if (ext == ".dec")
                ret = LoadSendDataFromDecFile(fileName);
            else if (ext == ".hex")
                ret = LoadSendDataFromHexFile(fileName);
            else
                ret = LoadFromXmlFile(fileName);

            return ret;
        }
        public bool LoadSendDataFromTxtFile(string fileName)
        {
            // Repeats the extension check so the method also behaves correctly when called
            // directly instead of through LoadFromFile.
            if (!File.Exists(fileName) || Path.GetExtension(fileName).ToLower() != ".txt")
                return false;

            return LoadSendDataFromFile(fileName, emViewFormat.Text);
        }
        public bool LoadSendDataFromFile(string fileName, emViewFormat format)
        {
            bool ret = false;

            // Clearing happens before the file is opened, so a failure partway through leaves the
            // items built from the lines read so far.
            this.Clear();
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    string line;
                    int count = 0;
                    // ReadLine strips line endings, and empty lines still produce items.
                    while ((line = reader.ReadLine()) != null)
                    {
                        count++;
                        CommonData d = new CommonData();
                        // Name is the 1-based line number: the third line of data.txt gets the
                        // Name "3" and the Comments "From data.txt line: 3".
                        d.Name = count.ToString();
                        d.Format = format;
                        // If converting the line in the given format throws, the catch ends the
                        // whole load and the method returns false.
                        d.Content = CommonData.GetBytes(line, format);
                        d.Comments = "From " + Path.GetFileName(fileName) + " line: " + count.ToString();
                        DataList.Add(d);
                    }
                }
                ret = true;
            }
            catch (Exception e)
            {
                string log = String.Format("\n -------Load from Text File {0} Exception-------\n{1}", fileName, e.ToString());
                ret = false;
            }
            return ret;
        }
        public bool LoadSendDataFromDecFile(string fileName)
        {
            if (!File.Exists(fileName) || Path.GetExtension(fileName).ToLower() != ".dec")
                return false;

            return LoadSendDataFromFile(fileName, emViewFormat.Dec);

        }
        public bool LoadSendDataFromHexFile(string fileName)
        {
            if (!File.Exists(fileName) || Path.GetExtension(fileName).ToLower() != ".hex")
                return false;

            return LoadSendDataFromFile(fileName, emViewFormat.Hex);
        }

        public bool LoadFromXmlFile(string fileName)
        {
            // A missing file returns false before the list is cleared, so the current items stay
            // in place.
            if (!File.Exists(fileName))
                return false;

            this.Clear();
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(fileName);
                LoadFromXmlStream(reader);
                // The reader is closed on success here and on failure in the catch, since no using
                // block wraps it.
                reader.Close();
            }
            catch (Exception e)
            {
                if (reader != null) reader.Close();
                string log = String.Format("\n -------Load from XML File {0} Exception-------\n{1}", fileName, e.ToString());
                return false;
            }
            return true;
        }
        public void LoadFromXmlStream(XmlReader reader)
        {
            XmlSerializer xs = new XmlSerializer(typeof(BaseList));
            // The file's root element must be a serialized BaseList; the deserialized list then
            // replaces DataList by reference, so a list shared through the constructor is no
            // longer shared after a load.
            BaseList aList = (BaseList)xs.Deserialize(reader);
            DataList = aList.DataList;
        }

        //save to file-----
        public bool SaveToFile(string fileName)
        {
            bool ret = false;
            string ext = Path.GetExtension(fileName).ToLower();
            // A .txt file gets one text line per item, so LoadFromFile reads it back; any other
            // extension is saved as XML.
            if (ext == ".txt")
                ret = SaveSendDataToTxtFile(fileName);
            else
                ret = SaveToXmlFile(fileName);
            return ret;

        }


        public bool SaveSendDataToTxtFile(string fileName)
        {
            // Writes only to a .txt path; an existing file is overwritten.
            if (Path.GetExtension(fileName).ToLower() != ".txt")
                return false;

            //BinaryWriter.Write(string value) writes the UTF-8 encoded string...so do not use
            try
            {
                // StreamWriter opened on a path creates or truncates the file and writes UTF-8
                // text.
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    for (int i = 0; i < DataList.Count; i++)
                    {
                        // Every item must be a CommonData; any other item makes the cast throw,
                        // and the method returns false after writing the earlier lines.
                        CommonData d = (CommonData)DataList[i];
                        sw.WriteLine(d.GetTextString());
                    }
                    sw.Flush();
                    sw.Close();

                }

            }
            catch (Exception e)
            {
                string log = String.Format("\n -------save to Text File {0} Exception-------\n{1}", fileName, e.ToString());
                return false;
            }
            return true;
        }

        private bool SaveToXmlFile(string fileName)
        {
            if (fileName.Length == 0)
                return false;

            // Uses tab indentation, leaves out the XML declaration and puts each attribute on its
            // own line.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.OmitXmlDeclaration = true;
            settings.NewLineOnAttributes = true;

            XmlWriter writer = null;
            try
            {
                writer = XmlWriter.Create(fileName, settings);
                SaveToXmlStream(writer);
                writer.Flush();
                writer.Close();
            }
            catch (Exception e)
            {
                if (writer != null) writer.Close();
                string log = String.Format("\n -------Save to XML File {0} Exception-------\n{1}", fileName, e.ToString());
                return false;
            }
            return true;

        }

        public void SaveToXmlStream(XmlWriter writer)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();


            // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi
            // and xsd namespace declarations to the root element.
            ns.Add(String.Empty, String.Empty);

            XmlSerializer xs = new XmlSerializer(typeof(BaseList));
            xs.Serialize(writer, this, ns);



            return;
        }
        //---end save to file
    }
   
        //end BaseList

}
