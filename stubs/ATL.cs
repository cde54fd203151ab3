// Stand-in for the ATL types that Module1 points at. The native library is not part of this
// build; nothing managed reads these structs, except the CString's character pointer.
namespace ATL
{
	internal struct ATLSTRINGRESOURCEIMAGE { }
	internal struct CAtlBaseModule { }
	internal struct CAtlException { }
	internal struct CAtlFile { }
	internal struct CAtlFileMappingBase { }
	internal struct CAtlReleaseManagedClassFactories { }
	internal struct CComBSTR { }
	internal struct CComCriticalSection { }
	internal struct CComVariant { }
	internal struct CEvent { }
	internal struct CHandle { }
	internal struct CMutex { }
	internal struct CRegKey { }
	internal struct CSemaphore { }
	internal struct CStringData { }

	internal struct CComTypeInfoHolder
	{
		internal struct stringdispid { }
	}

	/// <summary>
	/// CStringA: its one field is the pointer to its characters.
	/// </summary>
	internal unsafe struct ai
	{
		public sbyte* m_pszData;
	}

	internal struct ah { }
	internal struct ak { }
	internal struct cc { }
	internal struct di { }
	internal struct dj { }
	internal struct dk { }
	internal struct ds { }
	internal struct fk { }
	internal struct fm { }
	internal struct gk { }
}
