// Stand-in for the C runtime and C++ library types that Module1's start-up and string code
// points at. Nothing managed reads their fields.
internal struct _s__ThrowInfo { }
internal struct LanguageSupport { }
internal struct ow { }

internal enum __enative_startup_state
{
	__uninitialized = 0,
	__initializing = 1,
	__initialized = 2
}

/// <summary>
/// Marks this module: Module1 resolves method tokens against typeof(ThisModule).Module.
/// </summary>
internal class ThisModule { }

namespace a
{
	internal struct bj { }
}

namespace b
{
	internal struct Progress
	{
		internal enum State
		{
			Uninitialized = 0,
			Started = 1,
			Completed = 2
		}
	}
}

namespace std
{
	internal struct _Container_base_aux { }
}
