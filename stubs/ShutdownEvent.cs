// Stand-in for the native shutdown notice that SSOSupport.ShutdownEvent passes on: an event that
// stays set once the process announces that it is shutting down.
using System.Threading;

namespace ATL
{
	public static class ShutdownEvent
	{
		public static readonly ManualResetEvent Signal = new ManualResetEvent(false);

		public static void ShuttingDown() {
			Signal.Set();
		}
	}
}
