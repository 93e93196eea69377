/*
 * Implements ISSHKnownHosts with a parameterless constructor and virtual Check and Update methods
 * that derived classes may override; Update has an empty body.
 */
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using ALDEREL.Terminal.ConnectionParam;
using Granados.SSHC;

namespace ALDEREL.Terminal.SSH
{
	public class DefaultSSHKnownHosts : ISSHKnownHosts
	{
		public DefaultSSHKnownHosts()
		{
		}

		public virtual KeyCheckResult Check(SSHTerminalParam param, string server_key)
		{
			return KeyCheckResult.OK;
		}

		public virtual void Update(SSHTerminalParam param, string server_key)
		{
		}
	}
}
