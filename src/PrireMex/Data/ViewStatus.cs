/*
 * Holds the main window's view state: connection flag, display toggles, window state, size and
 * position, data format, column widths and panel heights. ColumnSize is null until assigned.
 */
namespace PrireMex.Data
{
	/// <summary>
	/// Summary description for ViewOptions.
	/// </summary>
	public class ViewStatus
	{
		public bool IsConnected;
		public bool IsShowSendData = true;
		public bool IsShowTime = true;
		public bool IsShowDataSource = false;
		public System.Windows.Forms.FormWindowState WindowState;
		public System.Drawing.Size FormSize;
		public System.Drawing.Point FormPosition;
		public emViewFormat ViewFormat = emViewFormat.Text;
		public int[] ColumnSize;
		public int QuickSendPanelHeight = 100;
		public int SendDataListPanelHeight;
		public bool IsSendDataListCollapsed;
        public ViewStatus()
		{
		}
	}
}
