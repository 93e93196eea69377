/*
 * Defines an exception that carries only a message string, passed to ApplicationException.
 */
using System;

namespace ALDEREL.Terminal.Communication {
	class TelnetNegotiationException : System.ApplicationException {
		public TelnetNegotiationException(string msg) : base(msg) {}
	}
}
