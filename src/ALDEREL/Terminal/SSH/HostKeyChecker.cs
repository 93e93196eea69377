/*
 * Holds a parent window and SSH terminal parameters given at construction, and exposes a callback
 * that takes SSHConnectionInfo and returns a bool.
 */
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using Granados.SSHC;
using ALDEREL.Terminal.ConnectionParam;

namespace ALDEREL.Terminal.SSH
{
	public class HostKeyChecker
	{
		private IWin32Window _parentForm;
		private SSHTerminalParam _tryingParam;

		public HostKeyChecker(IWin32Window parent, SSHTerminalParam param)
		{
			_parentForm = parent;
			_tryingParam = param;
		}


		public bool CheckHostKeyCallback(SSHConnectionInfo ci)
		{
			return true;
		}
	}
}
