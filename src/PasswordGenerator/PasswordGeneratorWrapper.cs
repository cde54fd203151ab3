/*
 * Drives a native password generator built from the native rules and random generator pointers of
 * the two wrappers passed in. The constructor allocates and initialises the native object, freeing
 * the memory if init throws. Each Generate call sends the previous password, receives a new one as
 * ANSI text, copies it into Password and keeps it as the next previous one. Dispose or the
 * finalizer runs the native cleanup and nulls the pointer.
 */
using System;
using System.Runtime.InteropServices;

using ATL;

namespace PasswordGenerator
{
	public class PasswordGeneratorWrapper : IDisposable
	{
		unsafe public PasswordGeneratorWrapper(PasswordRulesWrapper rules, RandomNumberGeneratorWrapper rng) {
			m_rules = rules;
			m_rng = rng;
			GeneratePassword* gp = (GeneratePassword*) Marshal.AllocHGlobal(sizeof(GeneratePassword)).ToPointer();
			if (gp != null) {
				try {
					m_genPswd = gp->init(m_rules.Rules, m_rng.Rng);
				} catch {
					Marshal.FreeHGlobal(new IntPtr(gp));
					throw;
				}
			}
			else
				m_genPswd = null;
			// The first Generate therefore passes an empty string as the previous password.
			m_previous = "";
		}
		
		~PasswordGeneratorWrapper() {
			Dispose(false);
		}
		
		void force_cleanup() {
			unsafe {
				GeneratePassword* ptr = m_genPswd;
				if (ptr != null) {
					ptr->cleanup();
					Marshal.FreeHGlobal(new IntPtr(ptr));
				}
				m_genPswd = null;
			}
		}
		
		virtual protected void Dispose(bool disposing) {
			force_cleanup();
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		public string Password {
			get { return m_password; }
		}

		/// <summary>
		/// Generates a new Password under the rules. The one before it is passed on as the
		/// previous password, which the rules may forbid repeating.
		/// </summary>
		public void Generate() {
			unsafe {
				ATL.ai result;
				result.m_pszData = null;
				using (SSOInterop.AutoConvert previous = new SSOInterop.AutoConvert(m_previous))
					Module1.GeneratePasswordGenerate(m_genPswd, &result, previous);
				using (SSOInterop.AutoConvert password = new SSOInterop.AutoConvert(result.m_pszData))
					m_password = password;
				// The native result buffer is freed here, after the converter has copied it into a
				// managed string, because the pointer converter does not own it.
				Marshal.FreeHGlobal(new IntPtr(result.m_pszData));
				m_previous = m_password;
			}
		}

		PasswordRulesWrapper m_rules;
		RandomNumberGeneratorWrapper m_rng;
		string m_password;
		string m_previous;
		unsafe GeneratePassword* m_genPswd;

	}
}
