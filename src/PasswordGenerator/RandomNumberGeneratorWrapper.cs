/*
 * Allocates unmanaged memory for a native random number generator, seeds it through init, and
 * exposes the result as an IRandomNumberGenerator pointer for the generator. Disposal frees that
 * memory without a native cleanup call.
 */
using System;
using System.Runtime.InteropServices;

using ATL;

namespace PasswordGenerator
{
	public class RandomNumberGeneratorWrapper : IDisposable
	{

		public RandomNumberGeneratorWrapper(int seed)
		{
			unsafe {
				RNG* rng = (RNG*) Marshal.AllocHGlobal(sizeof(RNG)).ToPointer();
				if (rng != null) {
					try {
						m_rng = rng->init(seed);
					} catch {
						Marshal.FreeHGlobal(new IntPtr(rng));
						throw;
					}
				}
				else
					m_rng = null;
			}
		}
		
		~RandomNumberGeneratorWrapper() {
			Dispose(false);
		}
		
		void force_cleanup() {
			unsafe {
				Marshal.FreeHGlobal(new IntPtr(m_rng));
				// Once the pointer is nulled, a repeated Dispose passes a zero pointer, which
				// FreeHGlobal ignores.
				m_rng = null;
			}
		}
		
		virtual protected void Dispose(bool disposing) {
			force_cleanup();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		unsafe public IRandomNumberGenerator* Rng {
			get { return m_rng; }
		}

		unsafe IRandomNumberGenerator* m_rng;

	}
}
