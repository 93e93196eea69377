/*
 * Drives the program's main window and its dialogs in two ways: by starting the built executable
 * under mono and polling the X window tree with xwininfo, or in-process through a MainWindow
 * wrapper. In-process tests build any cop file they need with SaveCop in the per-test folder. Each
 * handler for a modal dialog or file dialog is registered with Gui before the click that opens it.
 * Checks then read what the connected peer received (PeerGot, PeerText) or what the log shows.
 * Gui.Until and Gui.Pump let the message loop run so that sends, echoes and log updates land
 * before each assertion.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using PrireMex;
using PrireMex.Controls;
using PrireMex.Data;
using PrireMexPal;
using Xunit;

namespace PrireMex.Tests
{
    /// <summary>
    /// The main window, its controls and dialogs, under Xvfb.
    /// </summary>
    public class WindowTests : FolderTests
    {
        /// <summary>
        /// Builds a text send item whose name and content are the same string, with the content
        /// encoded as Latin-1 bytes, so list columns and peer output can be matched against the
        /// same text.
        /// </summary>
        static CommonData Text(string text)
        {
            return new CommonData() { Name = text, Format = emViewFormat.Text, Content = TestHelpers.Latin1.GetBytes(text) };
        }

        /// <summary>
        /// Writes the cop file as test.cop in the test's folder, fails the test at once if saving
        /// fails, and returns the path for OpenCopFile or a command line.
        /// </summary>
        private string SaveCop(CopFile cop)
        {
            string path = Path.Combine(mFolder, "test.cop");
            Assert.True(cop.Save(path));
            return path;
        }

        static string WindowNames()
        {
            // Lists every window on the root with its name in double quotes; the tests look for
            // quoted titles and labels in this text.
            ProcessStartInfo start = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe buffer
                // cannot leave both processes waiting on each other.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void StartShowsTheSplashLoadsTheNamedCopFileAndOpensTheConnectionDialog()
        {
            CopFile cop = new CopFile();
            cop.QuickLink = new UdpData() { InPort = 4567 };
            string path = SaveCop(cop);
            string exe = TestHelpers.BuiltProgram("src/PrireMexPal", "PrireMexPal.exe");

            // Both paths are quoted, so spaces in the build or temp folder still reach the program
            // as one argument each.
            using (Process pal = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + path + "\"") { UseShellExecute = false }))
            {
                bool sawSplash = false;
                string names = string.Empty;
                // These are the main window title (two spaces before the dash), the connection
                // dialog title, and the link type and port loaded from the saved QuickLink.
                string[] shown = { "\"Comm Operator Pal  - " + path + "\"", "\"Open Connection\"", "\"UDP\"", "\"4567\"" };
                bool started = TestHelpers.WaitFor(() =>
                {
                    names = WindowNames();
                    // The flag uses |= so that a splash seen on any earlier poll is kept after the
                    // splash has closed.
                    sawSplash |= names.Contains("\"Reading Config Information ...\"");
                    return Array.TrueForAll(shown, names.Contains);
                }, 20000);
                // The program is killed before any assertion, so a failing check cannot leave it
                // running after the test.
                pal.Kill();

                Assert.True(sawSplash);
                Assert.True(started, names);
                // Once the main window and dialog are up, the splash text must no longer appear in
                // the tree.
                Assert.DoesNotContain("Reading Config Information", names);
            }
        }

        [Fact]
        public void ConnectionDialogOffersEveryLinkTypeStartsFromTheLastAndOpensEachLink()
        {
            using (MainWindow window = new MainWindow())
            {
                Assert.Contains("Connected", window.Status);
                Assert.Contains("UDP", window.Status);
                // Port 0 lets the system choose a free port; this listener is the peer for the TCP
                // client and HTTP links and never accepts, because pending connects queue in its
                // backlog.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                int serverPort = TestHelpers.FreePort();
                object[][] links = {
                    new object[] { LinkType.TCPServer, "Listening", "Port", serverPort },
                    new object[] { LinkType.TCPClient, "Connected", "Ip", "127.0.0.1", "Port", port },
                    new object[] { LinkType.Http, "Connected", "ServerAddress", "localhost", "Port", port },
                    new object[] { LinkType.Console, "Connected", "ExePath", "/bin/cat" } };
                foreach (object[] link in links)
                {
                    int typeCount = 0;
                    // The initial value is replaced when the dialog handler runs; if the dialog
                    // never opens, the comparison with the last link type still has something to
                    // compare.
                    LinkType shownFirst = LinkType.Close;
                    bool labelsBesideFields = true;
                    Gui.OnDialog<frmSelectLinkType>(d =>
                    {
                        ComboBox types = Gui.Find<ComboBox>(d, "cmbLinkType");
                        typeCount = types.Items.Count;
                        shownFirst = d.Data.Type;
                        types.SelectedIndex = (int)link[0];
                        Control.ControlCollection rows = Gui.Find<TableLayoutPanel>(d, "tblSettings").Controls;
                        // Controls are taken in pairs, label then field; a label counts as beside
                        // its field when their tops differ by less than the field's height.
                        for (int i = 0; i < rows.Count; i += 2)
                            labelsBesideFields &= Math.Abs(rows[i].Top - rows[i + 1].Top) < rows[i + 1].Height;
                        // Skips the type and the expected status, so settings holds only the
                        // name/value pairs passed to Gui.Connect.
                        object[] settings = new object[link.Length - 2];
                        Array.Copy(link, 2, settings, 0, settings.Length);
                        Gui.Connect(d, (LinkType)link[0], settings);
                    });
                    // Read before the click, so on each pass it holds the link type chosen on the
                    // pass before, and the dialog must open on that type.
                    LinkType last = window.Config.QuickLink.Type;
                    Gui.Menu(window.Form, "openConnectionToolStripMenuItem").PerformClick();

                    Assert.Equal(7, typeCount);
                    Assert.Equal(last, shownFirst);
                    Assert.True(labelsBesideFields, link[0].ToString());
                    Assert.True(Gui.Until(() => window.Status.StartsWith((string)link[1])), window.Status);
                    // Compared in upper case because the status may spell the type name
                    // differently from the enum, such as Http against HTTP.
                    Assert.Contains(((LinkType)link[0]).ToString().ToUpper(), window.Status.ToUpper());
                }
                listener.Stop();
            }
        }

        [Fact]
        public void QuickSendSendsTextHexAndDecAndLogsThem()
        {
            using (MainWindow window = new MainWindow())
            {
                // The same RichTextBox holds text, hex or decimal input; cmbShowFormat selects how
                // the Send button reads it.
                RichTextBox text = window.Find<RichTextBox>("txtQuickSend");
                ComboBox format = window.Find<ComboBox>("cmbShowFormat");
                Button send = window.QuickSendButton;

                text.Text = "hello";
                send.PerformClick();
                Assert.True(window.PeerGot("hello"));
                // In hex, 48 69 is the bytes 0x48 0x69, which is "Hi" in ASCII.
                format.SelectedIndex = (int)emViewFormat.Hex;
                text.Text = "48 69";
                send.PerformClick();
                Assert.True(window.PeerGot("Hi"));
                // In decimal, 79 75 is the bytes 0x4F 0x4B, which is "OK".
                format.SelectedIndex = (int)emViewFormat.Dec;
                text.Text = "79 75";
                send.PerformClick();
                Assert.True(window.PeerGot("OK"));

                // The log is written after the send, so the test waits for the last entry to
                // appear before checking the earlier ones.
                Assert.True(Gui.Until(() => window.Log.Contains("OK")));
                Assert.Contains("Send:", window.Log);
                Assert.Contains("hello", window.Log);
            }
        }

        [Fact]
        public void QuickSendRefusesABadHexOrDecPieceAndSelectsIt()
        {
            using (MainWindow window = new MainWindow())
            {
                RichTextBox text = window.Find<RichTextBox>("txtQuickSend");
                foreach (emViewFormat format in new[] { emViewFormat.Hex, emViewFormat.Dec })
                {
                    // Cleared before the format changes, so each pass starts from empty text and
                    // then gets the same input.
                    text.Text = string.Empty;
                    window.Find<ComboBox>("cmbShowFormat").SelectedIndex = (int)format;
                    // The piece "4G" is invalid in both hex and decimal; it starts at index 3 and
                    // is 2 characters long, which is the selection the assertions expect.
                    text.Text = "41 4G 42";
                    bool refused = false;
                    // The message box is matched by its type name, and the handler records the
                    // refusal and closes the box so PerformClick can return.
                    Gui.OnDialog(f => f.GetType().Name == "MessageBoxForm", f => { refused = true; f.Close(); });
                    window.QuickSendButton.PerformClick();

                    Assert.True(refused);
                    Assert.Equal(3, text.SelectionStart);
                    Assert.Equal(2, text.SelectionLength);
                }
                // After both refusals the test lets queued work run; the peer must still have
                // received no bytes at all.
                Gui.Pump(300);
                Assert.Equal(string.Empty, window.PeerText);
            }
        }

        [Fact]
        public void QuickSendSendsTheChosenFile()
        {
            string file = Path.Combine(mFolder, "data.bin");
            File.WriteAllText(file, "file content");
            using (MainWindow window = new MainWindow())
            {
                window.Find<ComboBox>("cmbShowFormat").SelectedIndex = (int)emViewFormat.File;
                // The file dialog answer is queued before Browse opens the dialog; Send then
                // transmits that file's bytes.
                Gui.OnFileDialog(file);
                window.Find<Button>("btnBrowse").PerformClick();
                window.QuickSendButton.PerformClick();

                Assert.True(window.PeerGot("file content"));
            }
        }

        [Fact]
        public void QuickSendComStatusSendsTheDtrRtsAndBreakChoice()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Find<ComboBox>("cmbShowFormat").SelectedIndex = (int)emViewFormat.ComStatus;
                window.Find<CheckBox>("chkDtr").CheckState = CheckState.Checked;
                window.Find<CheckBox>("chkRts").CheckState = CheckState.Unchecked;
                window.Find<CheckBox>("chkBreak").CheckState = CheckState.Checked;
                window.QuickSendButton.PerformClick();

                Assert.True(Gui.Until(() => window.Log.Contains("Status:")));
                // The log lists the three choices in this fixed form, including the double spaces,
                // with True or False taken from each check box.
                Assert.Contains("DTR Enabled = True  RTS Enabled = False  Break Status = True", window.Log);
            }
        }

        [Fact]
        public void SendRepeatedlyRepeatsWhileTheButtonIsHeld()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Find<RichTextBox>("txtQuickSend").Text = "r";
                Button repeat = window.Find<Button>("btnSendRepeatly");
                // OnMouseDown and OnMouseUp are protected on Control, so reflection is used to
                // simulate holding the button for a second.
                MethodInfo press = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo release = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);

                press.Invoke(repeat, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Gui.Pump(1000);
                release.Invoke(repeat, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                // A short pump after release lets sends already in flight arrive before the count
                // is taken.
                Gui.Pump(300);
                int sent = window.PeerText.Length;
                Gui.Pump(500);

                // At least three sends are expected in the second the button is held. The count
                // must then stay the same for another 500 ms, which shows the repeat stopped on
                // release.
                Assert.True(sent >= 3, "sent " + sent);
                Assert.Equal(sent, window.PeerText.Length);
            }
        }

        [Fact]
        public void CalcShowsTheLengthAndTheChecksum()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Find<ComboBox>("cmbShowFormat").SelectedIndex = (int)emViewFormat.Hex;
                window.Find<RichTextBox>("txtQuickSend").Text = "12 34 FF";
                string length = null, checkSum = null;
                Gui.OnDialog<frmCalculator>(d =>
                {
                    length = Gui.Find<Label>(d, "lblLength").Text;
                    checkSum = Gui.Find<Label>(d, "lblCheckSum").Text;
                    d.Close();
                });
                window.Find<Button>("btnCalc").PerformClick();

                Assert.Equal("Length: 3 (0x3)", length);
                // The bytes 0x12 + 0x34 + 0xFF sum to 0x145; the low byte 0x45, with every bit
                // inverted, is 0xBA, the value the label shows.
                Assert.Equal("Check Sum: BA", checkSum);
            }
        }

        [Fact]
        public void SendListShowsTheOpenedCopFileSendsTheSelectedItemsAndAddsTheQuickSendContent()
        {
            CopFile cop = new CopFile();
            cop.SendDataList.AppendItem(Text("one"));
            cop.SendDataList.AppendItem(Text("two"));
            cop.SendDataList.AppendItem(Text("three"));
            string path = SaveCop(cop);
            using (MainWindow window = new MainWindow())
            {
                window.OpenCopFile(path);

                ListView list = window.Find<ListView>("lstData");
                Assert.Equal(3, list.Items.Count);
                // Sub-item 2 holds the item's name, which Text sets equal to its content.
                Assert.Equal("two", list.Items[1].SubItems[2].Text);
                ctlPalSendDataList panel = window.Find<ctlPalSendDataList>("ctlSendDataList1");
                foreach (string name in new[] { "btnSend", "btnAdd" })
                {
                    Button button = Gui.Find<Button>(panel, name);
                    // The button's rectangle is taken to screen coordinates and then to the
                    // panel's client coordinates, so the check holds only if the button lies fully
                    // inside the visible panel.
                    Assert.True(panel.ClientRectangle.Contains(panel.RectangleToClient(button.RectangleToScreen(button.ClientRectangle))), name);
                }
                // Items are selected as 2, then 0, yet the peer gets "onethree": selected items
                // are sent in list order, not in the order they were selected.
                list.Items[2].Selected = true;
                list.Items[0].Selected = true;
                Gui.Find<Button>(panel, "btnSend").PerformClick();
                Assert.True(window.PeerGot("onethree"));

                window.Find<RichTextBox>("txtQuickSend").Text = "added";
                window.Find<Button>("btnAdd").PerformClick();
                Assert.Equal(4, list.Items.Count);
                Assert.Equal("added", list.Items[3].SubItems[2].Text);
            }
        }

        [Fact]
        public void LogWindowShowsWhatArrivesInEachViewAndClearsAndSavesIt()
        {
            using (MainWindow window = new MainWindow())
            {
                Gui.Menu(window.Form, "menuText").PerformClick();
                window.PeerSends("AB");
                Assert.True(Gui.Until(() => window.Log.Contains("AB")));
                // Received data is logged with a Rec: prefix, and Trim drops any leading line
                // break before the check.
                Assert.StartsWith("Rec:", window.Log.Trim());
                Gui.Menu(window.Form, "menuHex").PerformClick();
                window.PeerSends("AB");
                Assert.True(Gui.Until(() => window.Log.Contains("41 42")));
                Gui.Menu(window.Form, "menuDecimal").PerformClick();
                window.PeerSends("AB");
                Assert.True(Gui.Until(() => window.Log.Contains("65 66")));
                // Lines break after each CR: one after a lone first CR byte, one split over chunks.
                window.Config.Options.CRstring = "0D 0A";
                window.Config.LogWindowOptions.LineBreakOnCarriageReturn = true;
                Gui.Menu(window.Form, "menuHex").PerformClick();
                window.PeerSends("A\r\r\nB");
                // The bytes are 41 0D 0D 0A 42; the break comes after the full 0D 0A pair, not
                // after the first 0D.
                Assert.True(Gui.Until(() => window.Log.Replace("\r", "").Contains("41 0D 0D 0A\n42")));
                window.PeerSends("C\r");
                Assert.True(Gui.Until(() => window.Log.Contains("43 0D")));
                // The 0A completes the 0D 0A pair begun by "C\r" in the earlier chunk, so the
                // break follows it and 44 starts a new line.
                window.PeerSends("\nD");
                Assert.True(Gui.Until(() => window.Log.Replace("\r", "").Contains("0A\n44")));

                string log = Path.Combine(mFolder, "saved.log");
                Gui.OnFileDialog(log);
                Gui.Menu(window.Form, "saveLogToolStripMenuItem").PerformClick();
                // The saved file must match the log text exactly, line breaks included.
                Assert.Equal(window.Log, File.ReadAllText(log));
                Gui.Menu(window.Form, "clearToolStripMenuItem").PerformClick();
                Assert.Equal(string.Empty, window.Log);
            }
        }

        [Fact]
        public void OperateMenuRunsTheRulesAboutOpensAndExitCloses()
        {
            CopFile cop = new CopFile();
            // This rule fires on ActionBegin, so starting auto send transmits "started" once; the
            // EchoRule then returns each received message to the peer.
            cop.RuleDataList.AppendItem(new SingleRule() { IsValid = true, TriggerEvent = new Event(new OnActionEvent(emActionEventType.ActionBegin)), theSendData = Text("started") });
            cop.RuleDataList.AppendItem(new EchoRule() { IsValid = true });
            string path = SaveCop(cop);
            using (MainWindow window = new MainWindow())
            {
                window.OpenCopFile(path);

                Gui.Menu(window.Form, "menuStartAutoSend").PerformClick();
                Assert.True(window.PeerGot("started"));
                window.PeerSends("echo1");
                Assert.True(window.PeerGot("echo1"));
                Gui.Menu(window.Form, "menuPauseAutoSend").PerformClick();
                // Pausing leaves the menu item checked; while it stays checked, incoming data is
                // not echoed.
                Assert.True(Gui.Menu(window.Form, "menuPauseAutoSend").Checked);
                window.PeerSends("quiet");
                Gui.Pump(500);
                Assert.DoesNotContain("quiet", window.PeerText);
                Gui.Menu(window.Form, "menuStartAutoSend").PerformClick();
                window.PeerSends("echo2");
                Assert.True(window.PeerGot("echo2"));
                // The send thread tells the window of each send and waits for it; Stop waits for
                // that thread, so the window first takes the news as it would for a user.
                Gui.Pump(300);
                Gui.Menu(window.Form, "menuStopAutoSend").PerformClick();
                // After a stop, the Stop item is disabled, and no rule answers later data.
                Assert.False(Gui.Menu(window.Form, "menuStopAutoSend").Enabled);
                window.PeerSends("echo3");
                Gui.Pump(500);
                Assert.DoesNotContain("echo3", window.PeerText);

                bool about = false;
                Gui.OnDialog<AboutDialog>(d => { about = true; d.Close(); });
                Gui.Menu(window.Form, "menuAbout").PerformClick();
                Assert.True(about);
                Gui.Menu(window.Form, "exitToolStripMenuItem").PerformClick();
                // Exit hides the form and closes the connection, which the check on IsConnected
                // confirms.
                Assert.True(Gui.Until(() => !window.Form.Visible));
                Assert.False(window.Core.IsConnected);
            }
        }
    }
}
