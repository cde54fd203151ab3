/*
 * Low-level helpers that work on native objects through raw pointers and fixed byte offsets:
 * handles, file mappings, registry keys, ref-counted ANSI string buffers, BSTRs and VARIANTs, plus
 * setters and a generator wrapper for password rules. A second group tracks module startup and
 * shutdown through the fixed-address static fields below. Initialize increments yf before calling
 * ahe. DomainUnload and Cleanup decrement it and call ahh once it reaches zero. A GC handle holds
 * the current load-failure message, which is reported if a step throws. A ref-counted lock object
 * and two encoded at-exit lists are created through CreateLock before EnterLock or the exit lists
 * can be used.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using b;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType gives each of these statics one fixed address, which can be handed to
	/// native code. DomainUnload swaps this one to 1 with Interlocked.Exchange, so only the first
	/// unload event does the exit work. ResetDomainUnloadRunning sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainUnloadRunning;

	/// <summary>
	/// This and the other Progress.State fields are only assigned here by the Reset methods, which
	/// set them back to state 0.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State vtablesState;

	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	[FixedAddressValueType]
	internal static b.Progress.State nativeState;

	/// <summary>
	/// DomainUnload does nothing while this is 0. ResetModuleInitialized sets it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleInitialized;

	[FixedAddressValueType]
	internal static b.Progress.State perProcessState;

	[FixedAddressValueType]
	internal static b.Progress.State perAppDomainState;

	/// <summary>
	/// Capacity of the app-domain exit list. _initatexit_app_domain sets it to 32 alongside a
	/// 128-byte block.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Encoded begin and end of the app-domain exit list. _initatexit_app_domain stores the same
	/// pointer in both, so a new list holds no entries.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw form of a GCHandle. GetLockHandle turns it back into a handle with GCHandle.FromIntPtr
	/// and returns null while this is null.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockHandle;

	/// <summary>
	/// Counts CreateLock and AddLockRef calls not yet matched by ReleaseLockRef or DestroyLock.
	/// Each of those two calls ahv when the count drops to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedDecrement(int* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GetCurrentProcess();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DuplicateHandle(void* p0, void* p1, void* p2, void** p3, uint p4, int p5, uint p6);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int UnmapViewOfFile(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* MapViewOfFileEx(void* p0, uint p1, uint p2, uint p3, uint p4, void* p5);

	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CloseHandle(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int memmove_s(void* p0, uint p1, void* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint strlen(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HINSTANCE__* LoadLibraryA(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int lstrcmpA(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __FUnloadDelayLoadedDLL2(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedIncrement(int* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint strnlen(sbyte* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int memcpy_s(void* p0, uint p1, void* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegQueryValueExA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, byte* p4, uint* p5);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegOpenKeyExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, HKEY__** p4);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegCloseKey(HKEY__* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int PathAppendA(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void GlobalFlagDestroy(CGlobalFlag* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CGlobalFlag* GlobalFlagInit(CGlobalFlag* p0, sbyte* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool GlobalFlagIsSet(CGlobalFlag* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	[SuppressUnmanagedCodeSecurity]
	public static extern void AttachSupportResource();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InitSupport(tagINITSUPPORTV2A* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe char* GetCommandLineW();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* memset(void* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HINSTANCE__* GetHInstanceAt(ATL.CAtlBaseModule* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HRSRC__* FindResourceExA(HINSTANCE__* p0, sbyte* p1, sbyte* p2, ushort p3);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HRSRC__* FindResourceA(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* LockResource(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	/// <summary>
	/// Zeroes the whole struct, so every int setting, the alpha type and each flag read as 0 or
	/// false until a setter below writes them. Returns p0 so the call can be chained.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static unsafe PasswordRules* PasswordRulesInit(PasswordRules* p0)
	{
		*p0 = default(PasswordRules);
		return p0;
	}

	[SuppressUnmanagedCodeSecurity]
	public static extern int rand();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe long _time64(long* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern void srand(uint p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxDetectRethrow(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// Reads p2 as a zero-terminated ANSI string, using "" when it is null, and passes it with p0
	/// to GeneratePasswordText. The pointer to the converted result goes into the first
	/// pointer-sized slot of p1, and p1 is returned. Marshal.StringToHGlobalAnsi allocates on every
	/// call, so each call yields a separate buffer.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static unsafe ATL.ai* GeneratePasswordGenerate(GeneratePassword* p0, ATL.ai* p1, sbyte* p2)
	{
		// The result is a new ANSI buffer that the caller frees.
		string password = GeneratePasswordText(p0, Marshal.PtrToStringAnsi(new IntPtr(p2)) ?? "");
		*(sbyte**)p1 = (sbyte*)Marshal.StringToHGlobalAnsi(password).ToPointer();
		return p1;
	}

	/// <summary>
	/// Clears only the two slots that GeneratePasswordInit filled, at +0 and +8, and frees neither
	/// object.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static unsafe void GeneratePasswordDestroy(GeneratePassword* p0)
	{
		*(PasswordRules**)p0 = null;
		*(IRandomNumberGenerator**)((byte*)p0 + 8) = null;
	}

	[SuppressUnmanagedCodeSecurity]
	public static unsafe GeneratePassword* GeneratePasswordInit(GeneratePassword* p0, PasswordRules* p1, IRandomNumberGenerator* p2)
	{
		// The rules at +0 and the random source at +8 are borrowed: their wrappers free them.
		*(PasswordRules**)p0 = p1;
		*(IRandomNumberGenerator**)((byte*)p0 + 8) = p2;
		return p0;
	}

	/// <summary>
	/// GeneratePasswordDelete and PasswordRulesDelete call delete only when bit 0 of their flag
	/// argument is set.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void delete(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* @new(uint p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PasswordRulesSetText1(PasswordRules* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PasswordRulesSetText2(PasswordRules* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PasswordRulesSetText3(PasswordRules* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PasswordRulesSetText4(PasswordRules* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PasswordRulesSetText5(PasswordRules* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PasswordRulesSetText6(PasswordRules* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern void NativeInitializeHook();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SysFreeString(char* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint SysStringByteLen(char* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeMemory(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string p0, Exception p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern void NativeAbort();

	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

	[SuppressUnmanagedCodeSecurity]
	public static extern void RegisterModuleUninitializer(EventHandler p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encode_pointer(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _decode_pointer(void* p0);

	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encoded_null();

	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	/// <summary>
	/// Copying leaves the target untouched and reads nothing from s; the result is always h.
	/// </summary>
	[SpecialName]
	internal static unsafe std._Container_base_aux* ContainerBaseAuxCopy(std._Container_base_aux* h, std._Container_base_aux* s)
	{
		return h;
	}

	/// <summary>
	/// Moves the handle word from file into h and zeroes it in file, so afterwards only h holds the
	/// handle.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CAtlFile* CAtlFileMove(ATL.CAtlFile* h, ATL.CAtlFile* file)
	{
		*(int*)h = 0;
		void* t = (void*)(*(int*)file);
		*(int*)file = 0;
		*(int*)h = (int)t;
		return h;
	}

	/// <summary>
	/// Zeroes only the view pointer at +0 and the mapping handle at +8, the two slots that
	/// FileMappingUnmap tests. The other fields are filled later by FileMappingCopyFrom.
	/// </summary>
	internal static unsafe ATL.CAtlFileMappingBase* FileMappingInit(ATL.CAtlFileMappingBase* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	/// <summary>
	/// The HRESULT returned by FileMappingUnmap is dropped here.
	/// </summary>
	internal static unsafe void FileMappingDestroy(ATL.CAtlFileMappingBase* h)
	{
		FileMappingUnmap(h);
	}

	/// <summary>
	/// Unmaps the view at +0 and closes the handle at +8, zeroing each slot even when its call
	/// fails, so a second call returns 0 and does nothing. The first failure is kept: if
	/// UnmapViewOfFile fails, num is already negative and a later CloseHandle failure does not
	/// replace it.
	/// </summary>
	internal static unsafe int FileMappingUnmap(ATL.CAtlFileMappingBase* h)
	{
		int num = 0;
		void* ptr = (void*)(*(int*)h);
		if ((int)ptr != 0)
		{
			if (UnmapViewOfFile(ptr) == 0)
			{
				num = LastErrorToHResult();
			}
			*(int*)h = 0;
		}
		void* ptr2 = (void*)(*(int*)((byte*)h + 8));
		if ((int)ptr2 != 0)
		{
			if (CloseHandle(ptr2) == 0 && num >= 0)
			{
				num = LastErrorToHResult();
			}
			*(int*)((byte*)h + 8) = 0;
		}
		return num;
	}

	/// <summary>
	/// Copies the access value (+24), the 64-bit offset (+16) and the size (+4) from orig. It
	/// duplicates orig's handle into h at +8, then maps a fresh view of that duplicate. It returns
	/// 0 for a self-copy or on success, otherwise the HRESULT of the last error. The view and
	/// handle slots in h are overwritten without being released, so h must not own either one on
	/// entry.
	/// </summary>
	internal static unsafe int FileMappingCopyFrom(ATL.CAtlFileMappingBase* h, ATL.CAtlFileMappingBase* orig)
	{
		if (h == orig)
		{
			return 0;
		}
		*(int*)((byte*)h + 24) = *(int*)((byte*)orig + 24);
		*(long*)((byte*)h + 16) = *(long*)((byte*)orig + 16);
		*(int*)((byte*)h + 4) = *(int*)((byte*)orig + 4);
		// ptr addresses h's handle slot, so DuplicateHandle writes the new handle straight into h.
		ATL.CAtlFileMappingBase* ptr = (ATL.CAtlFileMappingBase*)((byte*)h + 8);
		if (DuplicateHandle(GetCurrentProcess(), (void*)(*(int*)((byte*)orig + 8)), GetCurrentProcess(), (void**)ptr, 0u, 1, 2u) == 0)
		{
			return LastErrorToHResult();
		}
		// The 64-bit offset is split into its high word at +20 and its low word at +16. For
		// example, an offset of 0x100000010 gives a high word of 1 and a low word of 0x10 on this
		// little-endian layout.
		void* ptr2 = MapViewOfFileEx((void*)(*(int*)ptr), (uint)(*(int*)((byte*)h + 24)), (uint)(*(int*)((byte*)h + 20)), (uint)(*(int*)((byte*)h + 16)), (uint)(*(int*)((byte*)h + 4)), null);
		*(int*)h = (int)ptr2;
		if (ptr2 == null)
		{
			// The error is read before CloseHandle can change the last error. The duplicate is
			// then closed and zeroed, so a failed copy leaves h holding neither a view nor a
			// handle.
			int result = LastErrorToHResult();
			CloseHandle((void*)(*(int*)ptr));
			*(int*)ptr = 0;
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Clears both slots first, so FileMappingCopyFrom overwrites nothing live and a failure leaves
	/// h empty. A negative HRESULT is passed on to aad.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CAtlFileMappingBase* FileMappingCopy(ATL.CAtlFileMappingBase* h, ATL.CAtlFileMappingBase* orig)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 8) = 0;
		int num = FileMappingCopyFrom(h, orig);
		if (num < 0)
		{
			aad(num);
		}
		return h;
	}

	/// <summary>
	/// Moves the handle word from h into s and zeroes it in h. MutexMove and SemaphoreMove do
	/// exactly the same for their types.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CEvent* EventMove(ATL.CEvent* s, ATL.CEvent* h)
	{
		*(int*)s = 0;
		void* ptr = (void*)(*(int*)h);
		*(int*)h = 0;
		*(int*)s = (int)ptr;
		return s;
	}

	/// <summary>
	/// Sets the handle word to 0, which MutexDestroy and HandleClose treat as no handle.
	/// </summary>
	internal static unsafe ATL.CMutex* MutexInit(ATL.CMutex* h)
	{
		*(int*)h = 0;
		return h;
	}

	[SpecialName]
	internal static unsafe ATL.CMutex* MutexMove(ATL.CMutex* s, ATL.CMutex* h)
	{
		*(int*)s = 0;
		void* ptr = (void*)(*(int*)h);
		*(int*)h = 0;
		*(int*)s = (int)ptr;
		return s;
	}

	[SpecialName]
	internal static unsafe ATL.CSemaphore* SemaphoreMove(ATL.CSemaphore* s, ATL.CSemaphore* h)
	{
		*(int*)s = 0;
		void* ptr = (void*)(*(int*)h);
		*(int*)h = 0;
		*(int*)s = (int)ptr;
		return s;
	}

	/// <summary>
	/// Reuses HandleClose through a cast, so a CMutex keeps its handle in the first word, the same
	/// as CHandle.
	/// </summary>
	internal static unsafe void MutexDestroy(ATL.CMutex* h)
	{
		if (*(int*)h != 0)
		{
			HandleClose((ATL.CHandle*)h);
		}
	}

	/// <summary>
	/// Same layout and reset as FileMappingInit. FileMappingTypedDestroy relies on this by passing
	/// the object straight to FileMappingUnmap.
	/// </summary>
	internal static unsafe ATL.ah* FileMappingTypedInit(ATL.ah* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal static unsafe void FileMappingTypedDestroy(ATL.ah* h)
	{
		FileMappingUnmap((ATL.CAtlFileMappingBase*)h);
	}

	/// <summary>
	/// The first word points at the characters, and the buffer header sits 16 bytes before them.
	/// That header goes to zs; for example, characters at 0x1010 mean a header at 0x1000.
	/// </summary>
	internal static unsafe void StringDestroy(ATL.ai* h)
	{
		zs((ATL.CStringData*)(*(int*)h - 16));
	}

	internal static unsafe void StringBaseDestroy(ATL.ak* h)
	{
		zs((ATL.CStringData*)(*(int*)h - 16));
	}

	/// <summary>
	/// StringGetData, StringDataGetChars and StringAttach convert between the header and the
	/// character pointer, which always differ by 16 bytes. So StringDataGetChars(StringGetData(s))
	/// yields s's own character pointer.
	/// </summary>
	internal static unsafe ATL.CStringData* StringGetData(ATL.ak* h)
	{
		return (ATL.CStringData*)(*(int*)h - 16);
	}

	internal static unsafe void* StringDataGetChars(ATL.CStringData* h)
	{
		return (void*)((byte*)h + 16);
	}

	internal static unsafe void StringAttach(ATL.ak* h, ATL.CStringData* pData)
	{
		*(int*)h = (int)((byte*)pData + 16);
	}

	/// <summary>
	/// Values that are 0, or that already have the top bit set (so they are negative as int), pass
	/// through unchanged. Any other value keeps its low 16 bits under 0x80070000. For example, 5
	/// becomes 0x80070005 and 0x12345 becomes 0x80072345.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint num;
		if ((int)x <= 0)
		{
			num = x;
		}
		else
		{
			num = (x & 0xFFFFu) | 0x80070000u;
		}
		return (int)num;
	}

	/// <summary>
	/// Applies the same mapping as HRESULT_FROM_WIN32 to GetLastError. Callers therefore invoke it
	/// immediately after the failing call, before any other API call can replace the last error.
	/// </summary>
	internal static int LastErrorToHResult()
	{
		uint num = GetLastError();
		uint num2;
		if ((int)num <= 0)
		{
			num2 = num;
		}
		else
		{
			num2 = (num & 0xFFFFu) | 0x80070000u;
		}
		return (int)num2;
	}

	/// <summary>
	/// Overwrites the handle word without closing the handle it held before.
	/// </summary>
	internal static unsafe void HandleAttach(ATL.CHandle* s, void* h)
	{
		*(int*)s = (int)h;
	}

	/// <summary>
	/// Returns the handle and zeroes the word, so the caller now owns the handle and closing this
	/// object will not touch it.
	/// </summary>
	internal static unsafe void* HandleDetach(ATL.CHandle* h)
	{
		void* result = (void*)(*(int*)h);
		*(int*)h = 0;
		return result;
	}

	/// <summary>
	/// Reads the source before zeroing it, so moving an object onto itself keeps its handle.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CHandle* HandleMove(ATL.CHandle* s, ATL.CHandle* h)
	{
		void* ptr = (void*)(*(int*)h);
		*(int*)h = 0;
		*(int*)s = (int)ptr;
		return s;
	}

	/// <summary>
	/// A zero handle is left alone. A non-zero one is closed and then the word is zeroed, so
	/// repeated calls close the handle only once.
	/// </summary>
	internal static unsafe void HandleClose(ATL.CHandle* h)
	{
		void* ptr = (void*)(*(int*)h);
		if ((int)ptr != 0)
		{
			CloseHandle(ptr);
			*(int*)h = 0;
		}
	}

	internal static unsafe void HandleDestroy(ATL.CHandle* h)
	{
		if (*(int*)h != 0)
		{
			HandleClose(h);
		}
	}

	internal static unsafe ATL.CHandle* HandleInit(ATL.CHandle* h)
	{
		*(int*)h = 0;
		return h;
	}

	/// <summary>
	/// Stores hr as the exception's only field, in the first word.
	/// </summary>
	internal static unsafe ATL.CAtlException* AtlExceptionInit(ATL.CAtlException* h, int hr)
	{
		*(int*)h = hr;
		return h;
	}

	internal static unsafe int PathAppend(sbyte* pszPath, sbyte* pszMore)
	{
		return PathAppendA(pszPath, pszMore);
	}

	/// <summary>
	/// Treats the console helper as a DelayLoadHelper, so destroying it unloads through
	/// DelayLoadHelperUnload.
	/// </summary>
	internal static unsafe void ConsoleSupportHelperDestroy(CConsoleSupportHelper* h)
	{
		DelayLoadHelperDestroy((DelayLoadHelper*)h);
	}

	[SpecialName]
	internal static unsafe ATL.ai* StringCopy(ATL.ai* h, ATL.ai* strSrc)
	{
		StringBaseCopy((ATL.ak*)h, (ATL.ak*)strSrc);
		return h;
	}

	/// <summary>
	/// Passes the source's header to aak and stores the header it returns, plus 16, as h's
	/// character pointer. Any buffer h held before is overwritten without release, so this suits
	/// only fresh storage; assignment to a live string goes through aav in StringAssign.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.ak* StringBaseCopy(ATL.ak* h, ATL.ak* strSrc)
	{
		ATL.CStringData* pData = (ATL.CStringData*)(*(int*)strSrc - 16);
		*(int*)h = (int)((byte*)aak(pData) + 16);
		return h;
	}

	internal static unsafe void DelayLoadHelperDestroy(DelayLoadHelper* h)
	{
		DelayLoadHelperUnload(h);
	}

	/// <summary>
	/// When pl is non-null, it calls __FUnloadDelayLoadedDLL2 with pl, clears pl, and stores pk and
	/// pj back into the two hook pointers. The result is that call's return value, or 0 when pl is
	/// already null, so a second call does nothing.
	/// </summary>
	internal static unsafe int DelayLoadHelperUnload(DelayLoadHelper* h)
	{
		int result = 0;
		if (pl != null)
		{
			result = __FUnloadDelayLoadedDLL2(pl);
			pl = null;
			__pfnDliNotifyHook2 = pk;
			__pfnDliFailureHook2 = pj;
		}
		return result;
	}

	internal static unsafe void StringWrapperDestroy(ATL.cc* h)
	{
		StringDestroy((ATL.ai*)h);
	}

	internal static unsafe ATL.ai* StringAssign(ATL.ai* h, ATL.ai* strSrc)
	{
		aav((ATL.ak*)h, (ATL.ak*)strSrc);
		return h;
	}

	/// <summary>
	/// Delegates to zn on the same address, treating the cc wrapper as an ai string.
	/// </summary>
	internal static unsafe ATL.cc* StringWrapperInit(ATL.cc* h)
	{
		zn((ATL.ai*)h);
		return h;
	}

	/// <summary>
	/// Returns the character pointer from the first word with no check. StringBaseGetChars and
	/// StringBaseAsPointer below do the same for ak.
	/// </summary>
	internal static unsafe sbyte* StringWrapperGetChars(ATL.cc* h)
	{
		return (sbyte*)(*(int*)h);
	}

	internal static unsafe sbyte* StringBaseGetChars(ATL.ak* h)
	{
		return (sbyte*)(*(int*)h);
	}

	/// <summary>
	/// Returns 0 for null instead of calling strlen; otherwise it returns the byte count without
	/// the terminator.
	/// </summary>
	internal static unsafe int SafeStrLen(sbyte* psz)
	{
		if (psz == null)
		{
			return 0;
		}
		return (int)strlen(psz);
	}

	internal static unsafe sbyte* StringBaseAsPointer(ATL.ak* h)
	{
		return (sbyte*)(*(int*)h);
	}

	internal static unsafe void StringBaseReleaseBuffer(ATL.ak* h, int nNewLength)
	{
		abi(h, nNewLength);
	}

	/// <summary>
	/// memmove_s lets the source and destination overlap. nChars is passed as a byte count and is
	/// limited by nDestLen.
	/// </summary>
	internal static unsafe void CopyCharsOverlapped(sbyte* pchDest, uint nDestLen, sbyte* pchSrc, int nChars)
	{
		memmove_s(pchDest, nDestLen, pchSrc, (uint)nChars);
	}

	/// <summary>
	/// The reference count lives at +12 in the header and is incremented atomically.
	/// </summary>
	internal static unsafe void StringDataAddRef(ATL.CStringData* h)
	{
		InterlockedIncrement((int*)((byte*)h + 12));
	}

	/// <summary>
	/// A negative count means locked. StringDataIsShared below treats a count above 1 as shared, so
	/// a count of 1 is neither, 2 is shared and -1 is locked.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringDataIsLocked(ATL.CStringData* h)
	{
		return (byte)((*(int*)((byte*)h + 12) < 0) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Counts at most sizeInXChar bytes and returns 0 for null.
	/// </summary>
	internal static unsafe int SafeStrNLen(sbyte* psz, uint sizeInXChar)
	{
		if (psz == null)
		{
			return 0;
		}
		return (int)strnlen(psz, sizeInXChar);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringDataIsShared(ATL.CStringData* h)
	{
		return (byte)((*(int*)((byte*)h + 12) > 1) ? 1 : 0) != 0;
	}

	/// <summary>
	/// memcpy_s requires that the regions do not overlap; CopyCharsOverlapped is the variant for
	/// overlapping regions.
	/// </summary>
	internal static unsafe void CopyChars(sbyte* pchDest, uint nDestLen, sbyte* pchSrc, int nChars)
	{
		memcpy_s(pchDest, nDestLen, pchSrc, (uint)nChars);
	}

	/// <summary>
	/// Passes a fixed error code to aad. BstrCopy passes the same literal when its allocation
	/// returns null.
	/// </summary>
	internal static void ThrowMemoryException()
	{
		aad(-2147024882);
	}

	/// <summary>
	/// The header at pointer minus 16 holds a length at +4, capacity at +8 and refcount at +12. The
	/// requested size is raised to the current length, so content is never cut. A shared buffer
	/// goes to abm. Otherwise the buffer grows only when the capacity is below the request: small
	/// buffers double and large ones add 1024, but never less than asked. For example, capacity 100
	/// with a request of 150 gives 200; capacity 2000 gives 3024; capacity 100 with a request of
	/// 500 gives 500.
	/// </summary>
	internal static unsafe void StringBaseGrow(ATL.ak* h, int nLength)
	{
		ATL.CStringData* ptr = (ATL.CStringData*)(*(int*)h - 16);
		int num = *(int*)((byte*)ptr + 4);
		if (num > nLength)
		{
			nLength = num;
		}
		if ((byte)((*(int*)((byte*)ptr + 12) > 1) ? 1 : 0) != 0)
		{
			abm(h, nLength);
			return;
		}
		int num2 = *(int*)((byte*)ptr + 8);
		if (num2 < nLength)
		{
			int newLength = num2;
			if (newLength > 1024)
			{
				newLength += 1024;
			}
			else
			{
				newLength <<= 1;
			}
			if (newLength < nLength)
			{
				newLength = nLength;
			}
			abo(h, newLength);
		}
	}

	/// <summary>
	/// (1 - refcount) is negative when the buffer is shared, and (capacity - nLength) is negative
	/// when it is too small. OR-ing them is negative if either holds. For example, refcount 1,
	/// capacity 50 and nLength 60 give 0 | -10, which is below 0, so it grows. The character
	/// pointer is re-read afterwards because growing can replace the buffer.
	/// </summary>
	internal static unsafe sbyte* StringBasePrepareWrite(ATL.ak* h, int nLength)
	{
		ATL.CStringData* ptr = (ATL.CStringData*)(*(int*)h - 16);
		if ((1 - (*(int*)((byte*)ptr + 12)) | (*(int*)((byte*)ptr + 8) - nLength)) < 0)
		{
			StringBaseGrow(h, nLength);
		}
		return (sbyte*)(*(int*)h);
	}

	/// <summary>
	/// Identical to StringBasePrepareWrite: the returned buffer is unshared and holds at least
	/// nMinBufferLength bytes.
	/// </summary>
	internal static unsafe sbyte* StringBaseGetBuffer(ATL.ak* h, int nMinBufferLength)
	{
		return StringBasePrepareWrite(h, nMinBufferLength);
	}

	/// <summary>
	/// Closes the key at +0 if there is one and zeroes it, and also clears +4 in every case. It
	/// returns RegCloseKey's result, or 0 when no key was open.
	/// </summary>
	internal static unsafe int RegKeyClose(ATL.CRegKey* h)
	{
		int result = 0;
		void* ptr = (void*)(*(int*)h);
		if ((int)ptr != 0)
		{
			result = RegCloseKey((HKEY__*)ptr);
			*(int*)h = 0;
		}
		*(int*)((byte*)h + 4) = 0;
		return result;
	}

	internal static unsafe void RegKeyDestroy(ATL.CRegKey* h)
	{
		RegKeyClose(h);
	}

	/// <summary>
	/// Zeroes both words, which RegKeyClose treats as having no key to close.
	/// </summary>
	internal static unsafe ATL.CRegKey* RegKeyInit(ATL.CRegKey* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	/// <summary>
	/// Copies into the destination with a fixed 260-byte limit that includes the terminator.
	/// </summary>
	internal static unsafe int CopyPath(a.bj* _Dest, sbyte* _Source)
	{
		return strcpy_s((sbyte*)_Dest, 260u, _Source);
	}

	/// <summary>
	/// A null or empty wide string, or a failed length query, gives a length of 0 or less and goes
	/// to abe. Otherwise the buffer is prepared for nLength bytes, converted, and given that length
	/// through abi. For example, L"abc" measures 4 with its terminator, so nLength is 3.
	/// </summary>
	internal static unsafe ATL.ai* StringAssign(ATL.ai* h, char* pszSrc)
	{
		int nLength;
		if (pszSrc != null)
		{
			nLength = GetConvertedLength(pszSrc);
		}
		else
		{
			nLength = 0;
		}
		if (nLength > 0)
		{
			ConvertToBaseType(StringBasePrepareWrite((ATL.ak*)h, nLength), nLength, pszSrc, -1);
			abi((ATL.ak*)h, nLength);
		}
		else
		{
			abe((ATL.ak*)h);
		}
		return h;
	}

	/// <summary>
	/// A non-null pointer whose bits above the low 16 are all zero is taken as a resource ID rather
	/// than a string. For example, (void*)101 loads string 101 and returns true, while any real
	/// address returns false and loads nothing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringCheckImplicitLoad(ATL.ai* h, void* pv)
	{
		bool result = false;
		if (pv != null && ((nint)pv & -65536) == 0)
		{
			StringLoad(h, (uint)(ushort)(nint)pv);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Looks up the module through aci. It returns 0 without touching h when no module is found.
	/// </summary>
	internal static unsafe int StringLoad(ATL.ai* h, uint nID)
	{
		HINSTANCE__* hInstance = aci(nID, 0);
		if (hInstance == null)
		{
			return 0;
		}
		return StringLoad(h, hInstance, nID);
	}

	/// <summary>
	/// A source length of -1 makes WideCharToMultiByte count the terminator, so 1 is subtracted.
	/// For example, L"abc" gives 4 - 1 = 3, and a failed call returning 0 gives -1.
	/// </summary>
	internal static unsafe int GetConvertedLength(char* pszSource)
	{
		return WideCharToMultiByte(3u, 0u, pszSource, -1, null, 0, null, null) - 1;
	}

	/// <summary>
	/// Converts with the same code page literal used by GetConvertedLength, so the measured and
	/// written byte counts agree.
	/// </summary>
	internal static unsafe void ConvertToBaseType(sbyte* pszDest, int nDestLength, char* pszSrc, int nSrcLength)
	{
		WideCharToMultiByte(3u, 0u, pszSrc, nSrcLength, pszDest, nDestLength, null, null);
	}

	/// <summary>
	/// The resource image starts with a ushort count of UTF-16 units, and the characters follow at
	/// +2 with no terminator. So the explicit-length overload measures them, the buffer is sized,
	/// the text is converted and abi sets the length. It returns 1 on success and 0 when there is
	/// no image.
	/// </summary>
	internal static unsafe int StringLoad(ATL.ai* h, HINSTANCE__* hInstance, uint nID)
	{
		ATL.ATLSTRINGRESOURCEIMAGE* ptr = GetStringResourceImage(hInstance, nID);
		if (ptr == null)
		{
			return 0;
		}
		int num = GetConvertedLength((char*)((byte*)ptr + 2), (int)(*(ushort*)ptr));
		ConvertToBaseType(StringBasePrepareWrite((ATL.ak*)h, num), num, (char*)((byte*)ptr + 2), *(ushort*)ptr);
		abi((ATL.ak*)h, num);
		return 1;
	}

	internal static unsafe HINSTANCE__* FindStringResourceInstance(uint nID)
	{
		return aci(nID, 0);
	}

	/// <summary>
	/// With an explicit length no terminator is counted, so unlike the -1 overload nothing is
	/// subtracted.
	/// </summary>
	internal static unsafe int GetConvertedLength(char* pszSource, int nLength)
	{
		return WideCharToMultiByte(3u, 0u, pszSource, nLength, null, 0, null, null);
	}

	internal static unsafe void StringBasePreallocate(ATL.ak* h, int nLength)
	{
		StringBasePrepareWrite(h, nLength);
	}

	/// <summary>
	/// The block name is (id &gt;&gt; 4) + 1, so IDs share blocks of 16; for example, id 35 gives
	/// 35 &gt;&gt; 4 = 2, so block 3. FindResourceExA takes the type before the name, while
	/// FindResourceA below takes the name first. Both pass the same two values, and acj then picks
	/// id out of the block.
	/// </summary>
	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id, ushort wLanguage)
	{
		HRSRC__* ptr = FindResourceExA(hInstance, (sbyte*)6, (sbyte*)(ushort)((id >> 4) + 1), wLanguage);
		if (ptr == null)
		{
			return null;
		}
		return acj(hInstance, ptr, id);
	}

	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id)
	{
		HRSRC__* ptr = FindResourceA(hInstance, (sbyte*)(ushort)((id >> 4) + 1), (sbyte*)6);
		if (ptr == null)
		{
			return null;
		}
		return acj(hInstance, ptr, id);
	}

	/// <summary>
	/// Returns 3, the same code page literal the conversion helpers above pass to
	/// WideCharToMultiByte.
	/// </summary>
	internal static uint GetDefaultCodePage()
	{
		return 3u;
	}

	/// <summary>
	/// The exception's first word is a string, so it is copied through aav, read back as the
	/// message by PasswordRulesExceptionGetMessage, and released by PasswordRulesExceptionDestroy
	/// through StringDestroy.
	/// </summary>
	internal static unsafe PasswordRulesException* PasswordRulesExceptionCopy(PasswordRulesException* h, PasswordRulesException* copy)
	{
		aav((ATL.ak*)h, (ATL.ak*)copy);
		return h;
	}

	internal static unsafe sbyte* PasswordRulesExceptionGetMessage(PasswordRulesException* h)
	{
		return (sbyte*)(*(int*)h);
	}

	/// <summary>
	/// Each PasswordRulesSetValue method writes one int at the offset in its name, with no range
	/// check. These ints run from +4 to +40 in steps of 4, with one more at +84.
	/// </summary>
	internal static unsafe void PasswordRulesSetValue4(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 4) = value;
	}

	internal static unsafe void PasswordRulesSetValue8(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 8) = value;
	}

	internal static unsafe void PasswordRulesSetValue12(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 12) = value;
	}

	internal static unsafe void PasswordRulesSetValue16(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 16) = value;
	}

	internal static unsafe void PasswordRulesSetValue20(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 20) = value;
	}

	internal static unsafe void PasswordRulesSetValue24(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 24) = value;
	}

	internal static unsafe void PasswordRulesSetValue28(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 28) = value;
	}

	internal static unsafe void PasswordRulesSetValue32(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 32) = value;
	}

	internal static unsafe void PasswordRulesSetValue36(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 36) = value;
	}

	internal static unsafe void PasswordRulesSetValue40(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 40) = value;
	}

	/// <summary>
	/// The enum is stored as an int at +44, right after the last int setting.
	/// </summary>
	internal static unsafe void PasswordRulesSetAlphaType(PasswordRules* h, PasswordRulesAlphaType value)
	{
		*(int*)((byte*)h + 44) = (int)value;
	}

	/// <summary>
	/// Each flag setter writes a single byte, so the flags at +48 to +53 and at +80 and +81 are
	/// packed one byte apart.
	/// </summary>
	internal static unsafe void PasswordRulesSetFlag48(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 48) = value;
	}

	internal static unsafe void PasswordRulesSetFlag49(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 49) = value;
	}

	internal static unsafe void PasswordRulesSetFlag50(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 50) = value;
	}

	internal static unsafe void PasswordRulesSetFlag51(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 51) = value;
	}

	internal static unsafe void PasswordRulesSetFlag52(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 52) = value;
	}

	internal static unsafe void PasswordRulesSetFlag53(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 53) = value;
	}

	internal static unsafe void PasswordRulesSetFlag80(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 80) = value;
	}

	internal static unsafe void PasswordRulesSetFlag81(PasswordRules* h, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		*(bool*)((byte*)h + 81) = value;
	}

	internal static unsafe void PasswordRulesSetValue84(PasswordRules* h, int value)
	{
		*(int*)((byte*)h + 84) = value;
	}

	/// <summary>
	/// Destroys the generator, then frees its memory only when bit 0 of s is set; s = 1 frees it, s
	/// = 0 only destroys it. h is returned even after being freed.
	/// </summary>
	internal static unsafe void* GeneratePasswordDelete(GeneratePassword* h, uint s)
	{
		GeneratePasswordDestroy(h);
		if ((s & 1u) != 0)
		{
			delete(h);
		}
		return h;
	}

	internal static unsafe void PasswordRulesExceptionDestroy(PasswordRulesException* h)
	{
		StringDestroy((ATL.ai*)h);
	}

	/// <summary>
	/// Fills two fresh random bytes and joins them big-end first, then masks the result to 15 bits,
	/// giving 0 to 32767. For example, bytes 0xAB and 0xCD give 0xABCD &amp; 0x7FFF = 0x2BCD, which
	/// is 11213.
	/// </summary>
	internal static unsafe int RngNext(PasswordGenerator.RNG* h)
	{
		byte[] bytes = new byte[2];
		using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
		{
			generator.GetBytes(bytes);
		}
		return ((bytes[0] << 8) | bytes[1]) & 0x7FFF;
	}

	/// <summary>
	/// Same destroy-then-maybe-free pattern as GeneratePasswordDelete, keyed on bit 0 of s.
	/// </summary>
	internal static unsafe void* PasswordRulesDelete(PasswordRules* h, uint s)
	{
		PasswordRulesDestroy(h);
		if ((s & 1u) != 0)
		{
			delete(h);
		}
		return h;
	}

	internal static unsafe ATL.ai* StringAssign(ATL.ai* h, sbyte* pszSrc)
	{
		StringBaseAssign((ATL.ak*)h, pszSrc);
		return h;
	}

	/// <summary>
	/// The length comes from SafeStrLen, so a null source is passed to aba with a length of 0.
	/// </summary>
	internal static unsafe ATL.ak* StringBaseAssign(ATL.ak* h, sbyte* pszSrc)
	{
		aba(h, pszSrc, SafeStrLen(pszSrc));
		return h;
	}

	internal static unsafe void StringBaseSetString(ATL.ak* h, sbyte* pszSrc)
	{
		aba(h, pszSrc, SafeStrLen(pszSrc));
	}

	internal static unsafe long Time64(long* _Time)
	{
		return _time64(_Time);
	}

	/// <summary>
	/// Always reports 0, whatever DeleteCriticalSection did.
	/// </summary>
	internal static unsafe int CriticalSectionTerm(ATL.CComCriticalSection* h)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
		return 0;
	}

	/// <summary>
	/// Passes the source's raw pointer word to afy on the target.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.di* ComPtrCopy(ATL.di* h, ATL.di* lp)
	{
		afy((ATL.fk*)h, *(int*)lp);
		return h;
	}

	/// <summary>
	/// Builds h from lp's raw interface pointer through ComPtrUnknownInit, which hands it to age.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.dj* ComPtrUnknownCopy(ATL.dj* h, ATL.dj* lp)
	{
		ComPtrUnknownInit((ATL.dk*)h, (IUnknown*)(*(int*)lp));
		return h;
	}

	internal static unsafe void ComPtrUnknownDestroy(ATL.dk* h)
	{
		agb((ATL.fm*)h);
	}

	/// <summary>
	/// A null source yields a null copy without an error. Only a non-null source whose copy comes
	/// back null sends the fixed error code to aad.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CComBSTR* BstrCopy(ATL.CComBSTR* h, ATL.CComBSTR* src)
	{
		char* ptr = BstrCopyString(src);
		*(int*)h = (int)ptr;
		if ((byte)((*(int*)src == 0) ? 1 : 0) == 0 && (byte)((ptr == null) ? 1 : 0) != 0)
		{
			aad(-2147024882);
		}
		return h;
	}

	/// <summary>
	/// A null BSTR gives null. Otherwise the copy uses the source's byte length, so odd-length data
	/// and embedded zero characters are kept.
	/// </summary>
	internal static unsafe char* BstrCopyString(ATL.CComBSTR* h)
	{
		uint num = (uint)(*(int*)h);
		if ((byte)((num == 0) ? 1 : 0) != 0)
		{
			return null;
		}
		if (num != 0)
		{
			return SysAllocStringByteLen((sbyte*)(*(int*)h), SysStringByteLen((char*)num));
		}
		return SysAllocStringByteLen(null, 0u);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BstrIsNull(ATL.CComBSTR* h)
	{
		return (byte)((*(int*)h == 0) ? 1 : 0) != 0;
	}

	internal static unsafe void BstrDestroy(ATL.CComBSTR* h)
	{
		SysFreeString((char*)(*(int*)h));
	}

	/// <summary>
	/// The type word is set to 0 before VariantCopy, which clears its destination first, so the
	/// call sees an empty VARIANT rather than uninitialized memory.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CComVariant* VariantCopyConstruct(ATL.CComVariant* h, ATL.CComVariant* varSrc)
	{
		*(short*)h = 0;
		ComVariantInternalCopy(h, (tagVARIANT*)varSrc);
		return h;
	}

	internal static unsafe int ComVariantCopy(ATL.CComVariant* h, tagVARIANT* pSrc)
	{
		return VariantCopy((tagVARIANT*)h, pSrc);
	}

	/// <summary>
	/// If VariantCopy fails, the destination is marked with type 10 and given the failing code at
	/// +8 before aad is called. The object is left in that defined state.
	/// </summary>
	internal static unsafe void ComVariantInternalCopy(ATL.CComVariant* h, tagVARIANT* pSrc)
	{
		int num = VariantCopy((tagVARIANT*)h, pSrc);
		if (num < 0)
		{
			*(short*)h = 10;
			*(int*)((byte*)h + 8) = num;
			aad(num);
		}
	}

	internal static unsafe ATL.CAtlReleaseManagedClassFactories* ReleaseManagedClassFactoriesInit(ATL.CAtlReleaseManagedClassFactories* h)
	{
		return h;
	}

	/// <summary>
	/// Registers aft with _atexit_m, which needs the list set up by _initatexit_m.
	/// </summary>
	internal static unsafe void RegisterReleaseManagedClassFactories()
	{
		_atexit_m((delegate*<void>)(&aft));
	}

	/// <summary>
	/// Reads the key before clearing the source, so moving an object onto itself keeps its key. The
	/// word at +4 is cleared in both objects.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CRegKey* RegKeyMove(ATL.CRegKey* h, ATL.CRegKey* key)
	{
		HKEY__* hKey = (HKEY__*)(*(int*)key);
		*(int*)key = 0;
		*(int*)((byte*)key + 4) = 0;
		*(int*)h = (int)hKey;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	/// <summary>
	/// Returns the key and clears both words, so RegKeyClose will no longer close it.
	/// </summary>
	internal static unsafe HKEY__* RegKeyDetach(ATL.CRegKey* h)
	{
		HKEY__* result = (HKEY__*)(*(int*)h);
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return result;
	}

	/// <summary>
	/// Overwrites the key without closing the one it held before, and resets +4.
	/// </summary>
	internal static unsafe void RegKeyAttach(ATL.CRegKey* h, HKEY__* hKey)
	{
		*(int*)h = (int)hKey;
		*(int*)((byte*)h + 4) = 0;
	}

	/// <summary>
	/// The first word holds a BSTR, which is freed here.
	/// </summary>
	internal static unsafe void StringDispIdDestroy(ATL.CComTypeInfoHolder.stringdispid* h)
	{
		SysFreeString((char*)(*(int*)h));
	}

	internal static unsafe ATL.dk* ComPtrUnknownInit(ATL.dk* h, IUnknown* lp)
	{
		age((ATL.fm*)h, lp);
		return h;
	}

	[SpecialName]
	internal static unsafe ATL.ds* ComQIPtrCopy(ATL.ds* h, ATL.ds* lp)
	{
		agf((ATL.gk*)h, *(int*)lp);
		return h;
	}

	/// <summary>
	/// uint.MaxValue marks that no DllMain reason is active; any other value means the code is
	/// inside DllMain. IsInVcclrit uses the same rule for __native_vcclrit_reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInDllMain()
	{
		int num;
		if (__native_dllmain_reason == uint.MaxValue)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

	/// <summary>
	/// Reason 1 is tested here and reason 0 in IsInProcessDetach.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessAttach()
	{
		return (byte)((__native_dllmain_reason == 1) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessDetach()
	{
		return (byte)((__native_dllmain_reason == 0) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInVcclrit()
	{
		int num;
		if (__native_vcclrit_reason == uint.MaxValue)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

	/// <summary>
	/// Returns true outside DllMain, or when __native_vcclrit_reason is set. Inside DllMain it is
	/// true only when the reason is neither 1 nor 0. For example, reason 1 with vcclrit at
	/// uint.MaxValue gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		int num;
		if (__native_dllmain_reason == uint.MaxValue)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if (num == 0)
		{
			return true;
		}
		int num2;
		if (__native_vcclrit_reason == uint.MaxValue)
		{
			num2 = 0;
		}
		else
		{
			num2 = 1;
		}
		if (num2 != 0)
		{
			return true;
		}
		int num3;
		if ((byte)((__native_dllmain_reason == 1) ? 1 : 0) == 0 && (byte)((__native_dllmain_reason == 0) ? 1 : 0) == 0)
		{
			num3 = 1;
		}
		else
		{
			num3 = 0;
		}
		return (byte)num3 != 0;
	}

	/// <summary>
	/// Ignores cookie and always returns 0.
	/// </summary>
	internal static unsafe int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when agm() holds and yc is false, or when agn() holds, ye is false and
	/// __native_startup_state is 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeInitPending()
	{
		int num;
		if ((agm() && !yc) || (agn() && !ye && (int)__native_startup_state == 0))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetDomainInitialized()
	{
		return yd;
	}

	internal static void ResetModuleInitialized()
	{
		moduleInitialized = 0;
	}

	internal static void ResetDomainUnloadRunning()
	{
		domainUnloadRunning = 0;
	}

	internal static void ResetDefaultDomainFlag()
	{
		isDefaultDomain = false;
	}

	internal static void ResetPerProcessState()
	{
		perProcessState = (Progress.State)0;
	}

	internal static void ResetNativeState()
	{
		nativeState = (Progress.State)0;
	}

	internal static void ResetPerAppDomainState()
	{
		perAppDomainState = (Progress.State)0;
	}

	internal static void ResetVtablesState()
	{
		vtablesState = (Progress.State)0;
	}

	/// <summary>
	/// The message is stored before agq runs, so if agq throws, Initialize's handler reports this
	/// text through GcRootGet.
	/// </summary>
	internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* h)
	{
		GcRootSet((ow*)h, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		agq();
	}

	/// <summary>
	/// Sets the failure message, then registers DomainUnload to run on unload.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void RegisterUninitializer(LanguageSupport* h)
	{
		GcRootSet((ow*)h, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}

	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears yc. When yn is set, it also calls _cexit, resets
	/// __native_startup_state to 0 and clears yn. ye is cleared last, and the callback always
	/// returns 0.
	/// </summary>
	internal static unsafe int NativeExitCallback(void* cookie)
	{
		_exit_callback();
		yc = false;
		if (yn)
		{
			_cexit();
			__native_startup_state = (__enative_startup_state)0;
			yn = false;
		}
		ye = false;
		return 0;
	}

	/// <summary>
	/// Acts only when moduleInitialized is non-zero and this is the first swap of
	/// domainUnloadRunning to 1, so repeated unload events run once. The result of decrementing yf
	/// is captured before _app_exit_callback runs, and ahh is called afterwards only if yf reached
	/// 0.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		if (moduleInitialized != 0 && Interlocked.Exchange(ref domainUnloadRunning, 1) == 0)
		{
			bool flag = Interlocked.Decrement(ref yf) == 0;
			_app_exit_callback();
			if ((byte)(flag ? 1 : 0) != 0)
			{
				ahh();
			}
		}
	}

	/// <summary>
	/// Undoes Initialize's increment of yf in the same order as DomainUnload. Anything thrown along
	/// the way is combined with innerException through ThrowNestedModuleLoadException.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void Cleanup(LanguageSupport* h, Exception innerException)
	{
		try
		{
			bool flag = (byte)((Interlocked.Decrement(ref yf) == 0) ? 1 : 0) != 0;
			RunAppExitCallback();
			if (flag)
			{
				ahh();
			}
		}
		catch (Exception arg)
		{
			ThrowNestedModuleLoadException(innerException, arg);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// The increment of yf and the setting of flag happen together, so on failure Cleanup runs only
	/// if the increment happened. Either way ThrowModuleLoadException reports whatever message is
	/// in the GC root at that moment.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void Initialize(LanguageSupport* h)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Each later step may replace this text with a more specific message before it can
			// fail.
			GcRootSet((ow*)h, "The C++ module failed to load.\n");
			// The increment sits in the finally of an empty try inside a constrained region, so a
			// thread abort cannot land between the increment and flag = true.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref yf);
				flag = true;
			}
			ahe(h);
		}
		catch (Exception innerException)
		{
			if (flag)
			{
				Cleanup(h, innerException);
			}
			ThrowModuleLoadException(GcRootGet((ow*)h), innerException);
		}
		catch
		{
			if (flag)
			{
				Cleanup(h, null);
			}
			ThrowModuleLoadException(GcRootGet((ow*)h), (Exception)null);
		}
	}

	/// <summary>
	/// Allocates the GC handle that Initialize and the other steps use to store their failure
	/// message.
	/// </summary>
	internal static unsafe LanguageSupport* LanguageSupportInit(LanguageSupport* h)
	{
		GcRootInit((ow*)h);
		return h;
	}

	internal static unsafe void LanguageSupportDestroy(LanguageSupport* h)
	{
		GcRootFree((ow*)h);
	}

	/// <summary>
	/// GCHandle.Alloc(null) creates a normal handle with no target yet. Its IntPtr form is stored
	/// in the first word for GcRootSet and GcRootGet.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe ow* GcRootInit(ow* h)
	{
		IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)h = (int)intPtr.ToPointer();
		return h;
	}

	/// <summary>
	/// Frees the handle and zeroes the word.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void GcRootFree(ow* h)
	{
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Free();
		*(int*)h = 0;
	}

	/// <summary>
	/// Replaces the handle's target, so only the latest message is kept.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe ow* GcRootSet(ow* h, string @string)
	{
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Target = @string;
		return h;
	}

	/// <summary>
	/// The target is cast to string, so only strings or null may be stored through GcRootSet.
	/// </summary>
	internal static unsafe string GcRootGet(ow* h)
	{
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// Returns the handle rebuilt from lockHandle and boxed, or null when lockHandle is null.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			IntPtr gcHandleValue = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(gcHandleValue);
		}
		return null;
	}

	/// <summary>
	/// Clears lockHandle first, then passes the new object to aht.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void SetLockObject(object value)
	{
		lockHandle = null;
		aht(value);
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockCreated()
	{
		int num;
		if (ahu() == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

	/// <summary>
	/// The first reference creates a new lock object and resets the count to 0 before incrementing
	/// it. For example, when no lock exists the count ends at 1.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void AddLockRef()
	{
		if (!IsLockCreated())
		{
			object value = new object();
			lockHandle = null;
			aht(value);
			lockRefCount = 0;
		}
		lockRefCount++;
	}

	/// <summary>
	/// Decrements the count and calls ahv when it reaches 0. DestroyLock below is identical.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ReleaseLockRef()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			ahv();
		}
	}

	/// <summary>
	/// Both methods use the object from ahu(), so a lock must have been created first; every
	/// EnterLock needs a matching ExitLock on the same thread.
	/// </summary>
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(ahu());
	}

	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(ahu());
	}

	/// <summary>
	/// Returns false without entering when no lock exists. Otherwise Monitor.Enter may block until
	/// the lock is free.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (IsLockCreated())
		{
			Monitor.Enter(ahu());
			result = true;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (IsLockCreated())
		{
			Monitor.Exit(ahu());
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Always adds a reference, then reports whether a lock object now exists.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool CreateLock()
	{
		AddLockRef();
		return IsLockCreated();
	}

	[DebuggerStepThrough]
	internal static void DestroyLock()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			ahv();
		}
	}

	/// <summary>
	/// Allocates a 128-byte block with room recorded as 32 entries. The encoded pointer is stored
	/// in ys and yt, so the list starts empty. Returns 1 only when CreateLock succeeds.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (CreateLock() == flag)
		{
			IntPtr hGlobal = Marshal.AllocHGlobal(128);
			ys = (delegate*<void>*)_encode_pointer(hGlobal.ToPointer());
			yt = ys;
			yr = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same setup as _initatexit_m for the app-domain list, but it returns 1 even when CreateLock
	/// fails.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		bool flag = true;
		if (CreateLock() == flag)
		{
			IntPtr hGlobal = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(hGlobal.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Gets this module's handle through the ThisModule type's Module.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The pointer value is used as a metadata method token. It is resolved in this module, and the
	/// method's native entry point is returned.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
