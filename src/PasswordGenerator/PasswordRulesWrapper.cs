/*
 * Owns a native password rules block and hands it to the generator through the Rules pointer. The
 * constructor allocates unmanaged memory, runs the native init on it and, if init throws, frees
 * that memory before rethrowing. The write-only properties copy each value straight into a field
 * of the native block, with no validation or read-back here. Cleanup runs the native cleanup,
 * frees the block and nulls the pointer, so a second Dispose finds null and does nothing. The
 * finalizer takes the same path, since the disposing flag is ignored.
 */
using System;
using System.Runtime.InteropServices;

using ATL;

namespace PasswordGenerator
{

	public class PasswordRulesWrapper : IDisposable
	{
		public PasswordRulesWrapper() {
			unsafe {
				PasswordRulesFromConsole* ptr = (PasswordRulesFromConsole*) Marshal.AllocHGlobal(sizeof(PasswordRulesFromConsole)).ToPointer();
				if (ptr != null) {
					try {
						m_rules = ptr->init();
					} catch {
						Marshal.FreeHGlobal(new IntPtr(ptr));
						throw;
					}
				}
				else
					m_rules = null;
			}
		}
		
		~PasswordRulesWrapper() {
			Dispose(false);
		}
		
		void force_cleanup() {
			unsafe {
				PasswordRules* ptr = m_rules;
				if (ptr != null) {
					ptr->cleanup();
					Marshal.FreeHGlobal(new IntPtr(ptr));
				}
				m_rules = null;
			}
		}

		virtual protected void Dispose(bool disposing) {
			force_cleanup();
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// This pointer is handed to the generator wrapper's constructor; after Dispose it is null.
		/// </summary>
		unsafe public PasswordRules* Rules {
			get { return m_rules; }
		}

//Properies to access the password rules for the wrapper
		unsafe public int MaxLen {
			// Every setter dereferences m_rules directly, so it must run before Dispose, and only
			// when the constructor obtained memory.
			set { m_rules->max_len = value; }
		}

		unsafe public int MinLen {
			set { m_rules->min_len = value; }
		}

		unsafe public int MinUppercaseLen {
			set { m_rules->min_uppercase_len = value; }
		}

		unsafe public int MinLowercaseLen {
			set { m_rules->min_lowercase_len = value; }
		}


		unsafe public int MaxNumericLen {
			set { m_rules->max_numeric_len = value; }
		}

		unsafe public int MinNumericLen {
			set { m_rules->min_numeric_len = value; }
		}

		unsafe public int MaxSpecialLen {
			set { m_rules->max_special_len = value; }
		}

		unsafe public int MinSpecialLen {
			set { m_rules->min_special_len = value; }
		}

		unsafe public int MaxOccurrence {
			set { m_rules->max_occurrence = value; }
		}

		unsafe public int MaxAdjacent {
			set { m_rules->max_adjacent = value; }
		}


		unsafe public PasswordRulesAlphaType AlphaType {
			set { m_rules->alpha_type = value; }
		}

		unsafe public bool AllowNumeric {
			set { m_rules->allow_numeric = value; }
		}

		unsafe public bool AllowSpecial {
			set { m_rules->allow_special = value; }
		}
		
		unsafe public bool NumericStart {
			set { m_rules->numeric_start = value; }
		}

		unsafe public bool NumericEnd {
			set { m_rules->numeric_end = value; }
		}

		unsafe public bool SpecialStart {
			set { m_rules->special_start = value; }
		}

		unsafe public bool SpecialEnd {
			set { m_rules->special_end = value; }
		}

		unsafe public bool NotSameAsPrevious {
			set { m_rules->not_same_as_prev = value; }
		}

		unsafe public bool LimitNumSameCharsAP {
			set { m_rules->limit_num_same_chars_ap = value; }
		}

		unsafe public int MaxNumSameCharsAP {
			set { m_rules->max_num_same_chars_ap = value; }
		}

		unsafe PasswordRules* m_rules;
	}
}
