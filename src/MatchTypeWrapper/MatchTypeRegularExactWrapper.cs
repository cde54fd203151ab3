/*
 * Holds no state or native resource; construction and cleanup are both empty, though it still
 * follows the standard dispose pattern.
 */
using System;

namespace MatchTypeWrapper
{
	public class MatchTypeRegularExactWrapper : IDisposable {
		
		public MatchTypeRegularExactWrapper() {
		}
		
		~MatchTypeRegularExactWrapper() {
			Dispose(false);
		}
		
		void force_cleanup() {
		}
		
		virtual protected void Dispose(bool disposing) {
			force_cleanup();
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
