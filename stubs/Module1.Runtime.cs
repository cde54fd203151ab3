// Stand-in for the C runtime, ATL and start-up members that Module1 calls and that the native
// half held. No job reaches them; each does the plain work its callers show, and where that work
// needs Windows it calls the Module1 extern that does it.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
	// The count of initialized domains.
	internal static int yf;

	// The process exit list: start and end, stored encoded, and its size in entries.
	internal static unsafe delegate*<void>* ys;
	internal static unsafe delegate*<void>* yt;
	internal static uint yr;

	// Per-process and native initialization done, domain initialized, C runtime started here.
	internal static bool yc;
	internal static bool ye;
	internal static bool yd;
	internal static bool yn;

	// The delay-loaded DLL's name, and the hooks saved before loading it.
	internal static unsafe sbyte* pl;
	internal static unsafe delegate* unmanaged[Stdcall]<uint, void*, void*> pk;
	internal static unsafe delegate* unmanaged[Stdcall]<uint, void*, void*> pj;
	internal static unsafe delegate* unmanaged[Stdcall]<uint, void*, void*> __pfnDliNotifyHook2;
	internal static unsafe delegate* unmanaged[Stdcall]<uint, void*, void*> __pfnDliFailureHook2;

	// uint.MaxValue while no loader callback runs.
	internal static uint __native_dllmain_reason = uint.MaxValue;
	internal static uint __native_vcclrit_reason = uint.MaxValue;
	internal static __enative_startup_state __native_startup_state;

	internal static void aad(int hr)
	{
		Marshal.ThrowExceptionForHR(hr);
	}

	// A CString data block: length at +4, capacity at +8, references at +12, characters at +16.
	internal static unsafe void zs(ATL.CStringData* h)
	{
		if (Interlocked.Decrement(ref *(int*)((byte*)h + 12)) <= 0)
		{
			Marshal.FreeHGlobal((IntPtr)h);
		}
	}

	internal static unsafe ATL.CStringData* aak(ATL.CStringData* h)
	{
		StringDataAddRef(h);
		return h;
	}

	internal static unsafe void aav(ATL.ak* h, ATL.ak* strSrc)
	{
		aba(h, StringBaseGetChars(strSrc), *(int*)((byte*)StringGetData(strSrc) + 4));
	}

	internal static unsafe void aba(ATL.ak* h, sbyte* pszSrc, int nLength)
	{
		Buffer.MemoryCopy(pszSrc, StringBasePrepareWrite(h, nLength), nLength, nLength);
		abi(h, nLength);
	}

	internal static unsafe void abe(ATL.ak* h)
	{
		zs(StringGetData(h));
		zn((ATL.ai*)h);
	}

	internal static unsafe void abi(ATL.ak* h, int nLength)
	{
		ATL.CStringData* ptr = StringGetData(h);
		*(int*)((byte*)ptr + 4) = nLength;
		((sbyte*)StringDataGetChars(ptr))[nLength] = 0;
	}

	internal static unsafe void abm(ATL.ak* h, int nLength)
	{
		// The shared block keeps its text; h copies as much of it as fits into a block of its own.
		ATL.CStringData* ptr = StringGetData(h);
		int num = Math.Min(*(int*)((byte*)ptr + 4), nLength);
		zn((ATL.ai*)h);
		abo(h, nLength);
		Buffer.MemoryCopy(StringDataGetChars(ptr), StringBaseGetChars(h), nLength, num);
		abi(h, num);
		zs(ptr);
	}

	internal static unsafe void abo(ATL.ak* h, int nLength)
	{
		ATL.CStringData* ptr = (ATL.CStringData*)Marshal.ReAllocHGlobal((IntPtr)StringGetData(h), 17 + nLength);
		*(int*)((byte*)ptr + 8) = nLength;
		StringAttach(h, ptr);
	}

	internal static unsafe void zn(ATL.ai* h)
	{
		ATL.CStringData* ptr = (ATL.CStringData*)Marshal.AllocHGlobal(17);
		*(int*)((byte*)ptr + 4) = 0;
		*(int*)((byte*)ptr + 8) = 0;
		*(int*)((byte*)ptr + 12) = 1;
		*((byte*)ptr + 16) = 0;
		StringAttach((ATL.ak*)h, ptr);
	}

	internal static unsafe HINSTANCE__* aci(uint id, int iStart)
	{
		for (int i = iStart; ; i++)
		{
			HINSTANCE__* hInstance = GetHInstanceAt(null, i);
			if (hInstance == null || GetStringResourceImage(hInstance, id) != null)
			{
				return hInstance;
			}
		}
	}

	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* acj(HINSTANCE__* hInstance, HRSRC__* hResource, uint id)
	{
		void* ptr = LoadResource(hInstance, hResource);
		byte* ptr2 = ptr == null ? null : (byte*)LockResource(ptr);
		if (ptr2 == null)
		{
			return null;
		}
		// 16 strings a block, each a ushort length then its characters.
		byte* end = ptr2 + SizeofResource(hInstance, hResource);
		for (uint i = id & 0xF; i > 0 && ptr2 < end; i--)
		{
			ptr2 += 2 + *(ushort*)ptr2 * 2;
		}
		if (ptr2 >= end || *(ushort*)ptr2 == 0)
		{
			return null;
		}
		return (ATL.ATLSTRINGRESOURCEIMAGE*)ptr2;
	}

	internal static unsafe void afy(ATL.fk* h, int lp)
	{
		if (lp != 0)
		{
			Marshal.AddRef(lp);
		}
		int num = *(int*)h;
		*(int*)h = lp;
		if (num != 0)
		{
			Marshal.Release(num);
		}
	}

	internal static unsafe void agf(ATL.gk* h, int lp)
	{
		afy((ATL.fk*)h, lp);
	}

	internal static unsafe void age(ATL.fm* h, IUnknown* lp)
	{
		*(int*)h = (int)lp;
		if (lp != null)
		{
			Marshal.AddRef((IntPtr)lp);
		}
	}

	internal static unsafe void agb(ATL.fm* h)
	{
		if (*(int*)h != 0)
		{
			Marshal.Release(*(int*)h);
		}
	}

	internal static unsafe void aht(object value)
	{
		lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe object ahu()
	{
		if (lockHandle == null)
		{
			return null;
		}
		return GCHandle.FromIntPtr(new IntPtr(lockHandle)).Target;
	}

	internal static unsafe void ahv()
	{
		if (lockHandle != null)
		{
			GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
			lockHandle = null;
		}
	}

	internal static unsafe int _atexit_m(delegate*<void> func)
	{
		delegate*<void>* begin = (delegate*<void>*)_decode_pointer(ys);
		delegate*<void>* end = (delegate*<void>*)_decode_pointer(yt);
		long num = end - begin;
		if (num >= yr)
		{
			yr *= 2;
			begin = (delegate*<void>*)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(yr * sizeof(void*)));
			end = begin + num;
			ys = (delegate*<void>*)_encode_pointer(begin);
		}
		*end = func;
		yt = (delegate*<void>*)_encode_pointer(end + 1);
		return 0;
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList(ref ys, ref yt);
	}

	internal static unsafe void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
	}

	// Runs an exit list last-first, then frees it.
	private static unsafe void RunExitList(ref delegate*<void>* encodedBegin, ref delegate*<void>* encodedEnd)
	{
		delegate*<void>* begin = (delegate*<void>*)_decode_pointer(encodedBegin);
		if (begin == null)
		{
			return;
		}
		for (delegate*<void>* end = (delegate*<void>*)_decode_pointer(encodedEnd); --end >= begin; )
		{
			(*end)();
		}
		Marshal.FreeHGlobal((IntPtr)begin);
		encodedBegin = encodedEnd = (delegate*<void>*)_encoded_null();
	}

	// This build has no per-process initializer tables, managed or native.
	internal static bool agm()
	{
		return false;
	}

	internal static bool agn()
	{
		return false;
	}

	internal static void agq()
	{
		isDefaultDomain = true;
		perProcessState = b.Progress.State.Completed;
		yc = true;
	}

	internal static unsafe void ahe(LanguageSupport* h)
	{
		vtablesState = b.Progress.State.Completed;
		InitializeDefaultAppDomain(h);
		nativeState = b.Progress.State.Completed;
		_initatexit_app_domain();
		perAppDomainState = b.Progress.State.Completed;
		yd = true;
		RegisterUninitializer(h);
		moduleInitialized = 1;
	}

	internal static unsafe void ahh()
	{
		NativeExitCallback(null);
	}

	// The exit callback that RegisterReleaseManagedClassFactories registers: this build registers
	// no class factories, so there is none to release.
	internal static void aft()
	{
	}
}
