using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PrireMex;
using PrireMex.Controls;
using PrireMex.Data;
using PrireMexPal;
using Xunit;

namespace PrireMex.Tests
{
    /// <summary>
    /// Drives the real forms under Xvfb: pumps their events, answers modal dialogs from inside
    /// their own loop, finds controls and menu items by their designer names.
    /// </summary>
    static class Gui
    {
        public static bool Until(Func<bool> condition, int timeoutMs = 8000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Pump(int ms)
        {
            Until(() => false, ms);
        }

        /// <summary>
        /// Once a form that matches is shown (a modal dialog opened later), act runs on it.
        /// </summary>
        public static System.Windows.Forms.Timer OnDialog(Func<Form, bool> match, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                timer.Stop();
                act(form);
            };
            timer.Start();
            return timer;
        }

        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            OnDialog(f => f is T, f => act((T)f));
        }

        /// <summary>
        /// Mono's file dialogs: the file name box is the editable combo box.
        /// </summary>
        public static void OnFileDialog(string fileName)
        {
            OnDialog(f => f.GetType().Name == "DialogForm", f =>
            {
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                ((Button)f.AcceptButton).PerformClick();
            });
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).First();
        }

        public static ToolStripMenuItem Menu(Form form, string name)
        {
            return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(m => m.Name == name);
        }

        /// <summary>
        /// Picks a link type in the connection dialog, sets its settings by field name, and
        /// confirms.
        /// </summary>
        public static void Connect(frmSelectLinkType dialog, LinkType type, params object[] nameValues)
        {
            Find<ComboBox>(dialog, "cmbLinkType").SelectedIndex = (int)type;
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                Control editor = Find<Control>(dialog, (string)nameValues[i]);
                if (editor is NumericUpDown) ((NumericUpDown)editor).Value = (int)nameValues[i + 1];
                else if (editor is CheckBox) ((CheckBox)editor).Checked = (bool)nameValues[i + 1];
                else editor.Text = (string)nameValues[i + 1];
            }
            ((Button)dialog.AcceptButton).PerformClick();
        }
    }

    /// <summary>
    /// The main window started as the program starts it, its connection dialog answered with a UDP
    /// link to a peer the test holds.
    /// </summary>
    class MainWindow : IDisposable
    {
        public readonly frmMain Form = new frmMain();
        public readonly int CorePort = TestHelpers.FreePort();
        public readonly int PeerPort;
        private readonly UdpClient mPeer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly StringBuilder mPeerText = new StringBuilder();

        public MainWindow()
        {
            PeerPort = ((IPEndPoint)mPeer.Client.LocalEndPoint).Port;
            Gui.OnDialog<frmSelectLinkType>(ConnectToPeer);
            Form.Show();
            Assert.True(Gui.Until(() => Core.IsConnected));
            Thread reader = new Thread(() =>
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    while (true)
                    {
                        byte[] data = mPeer.Receive(ref from);
                        lock (mPeerText) mPeerText.Append(TestHelpers.Latin1.GetString(data));
                    }
                }
                catch (Exception) { }
            });
            reader.IsBackground = true;
            reader.Start();
        }

        public void ConnectToPeer(frmSelectLinkType dialog)
        {
            Gui.Connect(dialog, LinkType.UDP, "Ip", "127.0.0.1", "InPort", CorePort, "OutPort", PeerPort);
        }

        /// <summary>
        /// File > Open COP File, then the connection dialog it opens, answered with the peer's link.
        /// </summary>
        public void OpenCopFile(string path)
        {
            Gui.OnFileDialog(path);
            Gui.OnDialog<frmSelectLinkType>(ConnectToPeer);
            Gui.Menu(Form, "openCOPFileToolStripMenuItem").PerformClick();
            Assert.True(Gui.Until(() => Form.Text.EndsWith(System.IO.Path.GetFileName(path)) && Core.IsConnected));
        }

        public CopFile Config
        {
            get { return (CopFile)typeof(frmMain).GetField("mConfig", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form); }
        }

        public PrireMexCore Core
        {
            get { return (PrireMexCore)typeof(frmMain).GetField("mCore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form); }
        }

        public string PeerText { get { lock (mPeerText) return mPeerText.ToString(); } }

        public bool PeerGot(string part)
        {
            return Gui.Until(() => PeerText.Contains(part));
        }

        public void PeerSends(string text)
        {
            byte[] data = TestHelpers.Latin1.GetBytes(text);
            mPeer.Send(data, data.Length, "127.0.0.1", CorePort);
        }

        public string Log { get { return Gui.Find<ctlPalLogWindow>(Form, "ctlLogWindow1").GetText(); } }

        public string Status { get { return Gui.Find<StatusStrip>(Form, "statusBar").Items[0].Text; } }

        /// <summary>
        /// The send list has a Send button of the same name.
        /// </summary>
        public Button QuickSendButton
        {
            get { return Gui.Find<Button>(Find<ctlPalQuickSend>("ctlQuickSend1"), "btnSend"); }
        }

        public T Find<T>(string name) where T : Control
        {
            return Gui.Find<T>(Form, name);
        }

        public void Dispose()
        {
            Core.Close(true);
            mPeer.Close();
            Form.Close();
            Form.Dispose();
        }
    }
}
