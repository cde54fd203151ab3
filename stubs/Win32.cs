// Stand-in for the Win32 and COM types that Module1's unbound externs take: handles and blocks
// that only the operating system reads, so nothing managed names their fields.
internal struct HINSTANCE__ { }
internal struct HKEY__ { }
internal struct HRSRC__ { }
internal struct tagVARIANT { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _EXCEPTION_POINTERS { }
internal struct IUnknown { }
internal struct tagINITSUPPORTV2A { }
