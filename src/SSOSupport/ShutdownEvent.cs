/*
 * Forwards the shutdown notification and swallows any exception it throws.
 */
namespace SSOSupport {
	public class ShutdownEvent {
		public static void ShuttingDown() {
			try {
				ATL.ShutdownEvent.ShuttingDown();
			} catch {
			}
		}
	}
}
