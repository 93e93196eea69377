using System;
using System.Windows.Forms;
using PrireMex.Data;

namespace PrireMex.Controls
{
    public delegate void SendClickHandler(object sender, SendDataEventArgs e);

    public class SendDataEventArgs : EventArgs
    {
        public CommonData Data;
        public SendDataEventArgs(CommonData data) { Data = data; }
    }

    /// <summary>
    /// Base of the main window's panels: each works on the shared config (mConfig), and a panel
    /// that sends raises SendClicked with the item.
    /// </summary>
    public class ctlBase : UserControl
    {
        protected CopFile mConfig;
        private CommonData mData;
        private bool mIsSendEnable;

        public event SendClickHandler SendClicked;

        public CopFile Config
        {
            get { return mConfig; }
            set { mConfig = value; }
        }

        public virtual CommonData Data
        {
            get { return mData; }
            set { mData = value; }
        }

        public virtual bool IsSendEnable
        {
            get { return mIsSendEnable; }
            set { mIsSendEnable = value; }
        }

        /// <summary>
        /// Fills the panel again from the config; a data item given here becomes its Data.
        /// </summary>
        public virtual void Init(BaseData data)
        {
            if (data != null) Data = (CommonData)data;
        }

        public void Send(object sender, SendDataEventArgs e)
        {
            if (SendClicked != null) SendClicked(sender, e);
        }

        #region Link events, which a panel that shows no data ignores
        public virtual void OnDataReceived(DataReceivedEventArgs e)
        {
        }

        public virtual void OnDataSent(byte[] data)
        {
        }

        public virtual void OnLineStatusChanged(object sender, LineStatusChangeEventArgs e)
        {
        }
        #endregion
    }
}
