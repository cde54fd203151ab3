/*
 * Converts between managed strings and ANSI char pointers for native calls, with implicit
 * conversions to both forms.
 */
using System;
using System.Runtime.InteropServices;

namespace SSOInterop
{
	public class AutoConvert : IDisposable
	{
		unsafe public AutoConvert(string str)
		{
			m_str = str;
			m_psz = (sbyte*)Marshal.StringToHGlobalAnsi(str).ToPointer();
			// Only this constructor owns its buffer; the pointer constructor leaves m_owned false,
			// so Dispose never frees memory it was handed.
			m_owned = true;
		}

		unsafe public AutoConvert(sbyte* psz)
		{
			m_str = null;
			m_psz = psz;
			m_str = Marshal.PtrToStringAnsi(new IntPtr(m_psz));
		}

		unsafe void force_cleanup()
		{
			if (m_owned)
			{
				sbyte* tmp = m_psz;
				if (tmp != null)
					Marshal.FreeHGlobal(new IntPtr(tmp));
			}
		}

		unsafe public static implicit operator sbyte*(AutoConvert arg)
		{
			return arg.m_psz;
		}

		public static implicit operator String(AutoConvert arg)
		{
			return arg.m_str;
		}

		virtual protected void Dispose(bool disposing)
		{
			if (disposing)
				force_cleanup();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		String m_str;
		unsafe sbyte* m_psz;
		bool m_owned;
	}
}
