/*
 * Checks the data layer by round trips. A cop file for each link type and a configuration are
 * saved, loaded back and compared section by section. Text, hex and decimal lists are loaded into
 * a BaseList and saved as XML, and a cut-off file must make each loader return false. Other tests
 * pin checksums worked out by hand, the fields of the default customized frame, the ten-entry
 * recent-link list, the install record in the registry and the stubbed FTDI device list.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PrireMex;
using PrireMex.Data;
using Xunit;

namespace PrireMex.Tests
{
    public class DataTests : FolderTests
    {
        static LinkData[] EachLinkType()
        {
            // Each link has a value off its default, so a setting lost on save would show in the
            // comment strings compared below.
            return new LinkData[] {
                new PortData("/dev/ttyS7") { Baudrate = "115200" },
                new TcpClientData() { Ip = "10.1.2.3", Port = 2000 },
                new TcpServerData() { Port = 2001 },
                new UdpData() { InPort = 2002, OutPort = 2003 },
                new HttpLinkData() { ServerAddress = "example.org", Port = 8080 },
                new ConsoleLinkData() { ExePath = "/bin/cat", ScreenBufferMode = true },
                new FTDILinkData() { SerialNo = "ABC" } };
        }

        [Fact]
        public void CopFileSavesAndLoadsBackEverySectionAndEachLinkType()
        {
            foreach (LinkData link in EachLinkType())
            {
                CopFile cop = new CopFile();
                cop.QuickLink = link;
                cop.Options.CRstring = "0D 0A";
                cop.LogWindowOptions.SentPrompt = "Out:";
                cop.ViewStatus.ViewFormat = emViewFormat.Hex;
                cop.InstanceData.Name = "instance";
                cop.SendDataList.AppendItem(new CommonData() { Name = "item", Format = emViewFormat.Dec, Content = new byte[] { 1, 2 } });
                cop.RuleDataList.AppendItem(new EchoRule("echo"));
                // The same path is overwritten for each link type, so each load reads only the
                // file just saved.
                string path = Path.Combine(mFolder, "a.cop");
                Assert.True(cop.Save(path));

                CopFile loaded = new CopFile();
                Assert.True(loaded.Load(path));
                Assert.Equal(link.Type, loaded.QuickLink.Type);
                Assert.Equal(link.GetCommentString(), loaded.QuickLink.GetCommentString());
                // '0D 0A' is stored as hex text, and GetCRString turns it into CR LF.
                Assert.Equal("\r\n", loaded.Options.GetCRString());
                Assert.Equal("Out:", loaded.LogWindowOptions.SentPrompt);
                Assert.Equal(emViewFormat.Hex, loaded.ViewStatus.ViewFormat);
                Assert.Equal("instance", loaded.InstanceData.Name);
                // The decimal content {1, 2} shows as '1 2'.
                Assert.Equal("1 2", ((CommonData)loaded.SendDataList.GetItem(0)).GetViewString());
                Assert.Equal("echo", ((EchoRule)loaded.RuleDataList.GetItem(0)).Name);
            }
            string broken = Path.Combine(mFolder, "broken.cop");
            // A file cut off inside QuickLink is malformed XML, so Load must report false rather
            // than throw.
            File.WriteAllText(broken, "<CopFile><QuickLink>");
            Assert.False(new CopFile().Load(broken));
        }

        [Fact]
        public void ConfigurationSavesAndLoadsBackItsSections()
        {
            Configuration cfg = new Configuration();
            cfg.QuickLink = new UdpData() { InPort = 3000 };
            cfg.Options.SendListInterval = 7;
            cfg.LogFile.LogFileName = "mylog";
            cfg.SendDataList.AppendItem(new CommonData() { Name = "item" });
            cfg.RuleDataList.AppendItem(new PlugInRule("plug") { PluginPath = "p.dll", PluginTypeName = "P.T" });
            string path = Path.Combine(mFolder, "a.cfg");
            Assert.True(cfg.Save(path));

            Configuration loaded = new Configuration();
            Assert.True(loaded.Load(path));
            Assert.Equal(3000, ((UdpData)loaded.QuickLink).InPort);
            Assert.Equal(7, loaded.Options.SendListInterval);
            Assert.Equal("mylog", loaded.LogFile.LogFileName);
            Assert.Equal("item", ((CommonData)loaded.SendDataList.GetItem(0)).Name);
            Assert.Equal("P.T", ((PlugInRule)loaded.RuleDataList.GetItem(0)).PluginTypeName);
            // The same must hold for a configuration cut off inside Options.
            File.WriteAllText(path, "<Configuration><Options>broken");
            Assert.False(new Configuration().Load(path));
        }

        [Fact]
        public void BaseListLoadsTextHexDecAndXmlListsAndRefusesABadHexLine()
        {
            BaseList list = new BaseList();
            string txt = Path.Combine(mFolder, "list.txt"), hex = Path.Combine(mFolder, "list.hex"), dec = Path.Combine(mFolder, "list.dec");
            File.WriteAllLines(txt, new[] { "first", "second" });
            File.WriteAllLines(hex, new[] { "41 42", "43" });
            File.WriteAllLines(dec, new[] { "65 66" });

            Assert.True(list.LoadFromFile(txt));
            Assert.Equal(2, list.GetItemCount());
            Assert.Equal("second", ((CommonData)list.GetItem(1)).GetTextString());
            // Each text line becomes one item whose comment names the file and its 1-based line.
            Assert.Equal("From list.txt line: 2", ((CommonData)list.GetItem(1)).Comments);
            // Each load replaces the list: item 0 now comes from the hex file, not from 'first'.
            Assert.True(list.LoadFromFile(hex));
            Assert.Equal("AB", ((CommonData)list.GetItem(0)).GetTextString());
            Assert.Equal(emViewFormat.Hex, ((CommonData)list.GetItem(0)).Format);
            Assert.True(list.LoadFromFile(dec));
            // '65 66' in decimal gives the same bytes as hex '41 42'.
            Assert.Equal("AB", ((CommonData)list.GetItem(0)).GetTextString());

            string xml = Path.Combine(mFolder, "list.xml");
            Assert.True(list.SaveToFile(xml));
            BaseList loaded = new BaseList();
            Assert.True(loaded.LoadFromFile(xml));
            // The XML round trip keeps the decimal item's bytes, 65 and 66.
            Assert.Equal("65 66", ((CommonData)loaded.GetItem(0)).GetDecString());

            File.WriteAllLines(hex, new[] { "41", "4G" });
            // '4G' is not a hex byte, so the whole load fails even though the first line parses.
            Assert.False(list.LoadFromFile(hex));
        }

        [Fact]
        public void CheckSumMethodsGiveTheValuesWorkedOutByHand()
        {
            byte[] data = { 0x12, 0x34, 0xFF };
            // 0x12 + 0x34 + 0xFF = 0x145, whose low byte is 0x45; then 0xFF - 0x45 = 0xBA and
            // 0x100 - 0x45 = 0xBB.
            Assert.Equal(new byte[] { 0x45 }, ByteLib.CheckSum(data, ByteLib.emCheckSumMethod.CS_A_B));
            Assert.Equal(new byte[] { 0xBA }, ByteLib.CheckSum(data, ByteLib.emCheckSumMethod.CS_FF_A_B));
            Assert.Equal(new byte[] { 0xBB }, ByteLib.CheckSum(data, ByteLib.emCheckSumMethod.CS_100_A_B));
            // 0x12 ^ 0x34 = 0x26 and 0x26 ^ 0xFF = 0xD9; the 0x26 expected for CS_FF_OR equals
            // 0xFF - 0xD9.
            Assert.Equal(new byte[] { 0xD9 }, ByteLib.CheckSum(data, ByteLib.emCheckSumMethod.XOR));
            Assert.Equal(new byte[] { 0x26 }, ByteLib.CheckSum(data, ByteLib.emCheckSumMethod.CS_FF_OR));
            Assert.Equal(new byte[] { 0xF9, 0x04 }, ByteLib.CheckSum(new byte[] { 1, 2 }, ByteLib.emCheckSumMethod.FLETCHER));
            byte[] digits = TestHelpers.Latin1.GetBytes("123456789");
            Assert.Equal(new byte[] { 0x3D, 0xBB }, ByteLib.CheckSum(digits, ByteLib.emCheckSumMethod.CRC16Standard));
            Assert.Equal(new byte[] { 0x89, 0x21 }, ByteLib.CheckSum(digits, ByteLib.emCheckSumMethod.CRC16CCITT));
        }

        [Fact]
        public void CustomizedDataDefaultFrameFillsItsLengthAndChecksum()
        {
            CustomizedData frame = new CustomizedData();
            ((CustomizedItem)frame.Items.GetItem(0)).CommonData.Content = new byte[] { 0xAA };
            ((CustomizedItem)frame.Items.GetItem(2)).CommonData.Content = new byte[] { 1, 2, 3 };

            Guid[] covered = { ((CustomizedItem)frame.Items.GetItem(0)).Guid, ((CustomizedItem)frame.Items.GetItem(2)).Guid };
            // A var refers to the items it covers by their Guids, not by their positions.
            frame.Items.AppendItem(new CustomizedVar(CustomizedVar.VarType.Length, covered) { Format = CustomizedVar.OutputFormat.Word });
            frame.Items.AppendItem(new CustomizedVar(CustomizedVar.VarType.AutoIncreasement, new Guid[0]));

            frame.UpdateValue(new Configuration());
            // The appended Length covers items 0 and 2, so 1 + 3 = 4 bytes, written as the Word 00
            // 04; the counter after it gives 01.
            Assert.Equal("AA 04 01 02 03 4F 00 04 01", frame.Data.GetViewString());
            frame.UpdateValue(new Configuration());
            // A second update advances only the counter, to 02.
            Assert.Equal("AA 04 01 02 03 4F 00 04 02", frame.Data.GetViewString());
        }

        [Fact]
        public void QuickLinkListKeepsTheNewestFirstMovesARepeatUpAndKeepsTen()
        {
            QuickLinkListData list = new QuickLinkListData();
            for (int port = 1; port <= 12; port++)
                list.AddData(new TcpServerData() { Port = port });
            // Adding ports 1 to 12 keeps the last ten, 12 down to 3, with the newest at index 0.
            Assert.Equal(10, list.LinkListData.Count);
            Assert.Equal(12, ((TcpServerData)list.LinkListData[0]).Port);
            Assert.Equal(3, ((TcpServerData)list.LinkListData[9]).Port);

            // Port 5 is already listed, so it moves to the front instead of being added twice, and
            // nothing drops off.
            list.AddData(new TcpServerData() { Port = 5 });
            Assert.Equal(10, list.LinkListData.Count);
            Assert.Equal(5, ((TcpServerData)list.LinkListData[0]).Port);
            Assert.Equal(1, list.LinkListData.Cast<TcpServerData>().Count(l => l.Port == 5));
        }

        [Fact]
        public void InstallRecordsTheBuildAlthoughTheReportIsRefused()
        {
            string key = "SOFTWARE\\Serial Port Tool\\PrireMex";
            string build = HelpFunction.GetBuildVersion();
            // Clears the key under both roots first, so any value found was written by this
            // Install call.
            foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.CurrentUser })
                try { root.DeleteSubKeyTree(key, false); } catch (Exception) { }

            // The install-service stub always throws, so the record checked below shows that
            // Install survives the refused report.
            RegisterCheck.Install();

            RegistryKey recorded = Registry.LocalMachine.OpenSubKey(key) ?? Registry.CurrentUser.OpenSubKey(key);
            Assert.NotNull(recorded);
            // The value is named after the build and holds today's long date.
            Assert.Equal(DateTime.Today.ToLongDateString(), recorded.GetValue(build));
        }

        [Fact]
        public void EnumFtdiListsTheAttachedDevice()
        {
            FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] devices = ListFtdi.EnumFtdi();
            Assert.Single(devices);
            Assert.Equal(FTD2XX_NET.FTDI.LoopbackSerialNumber, devices[0].SerialNumber);
        }
    }
}
