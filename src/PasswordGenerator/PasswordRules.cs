using System.Runtime.InteropServices;

/// <summary>
/// The native rules block, at the offsets that Module1's PasswordRulesSet* functions write.
/// Bytes 0-3 and 54-79 held the native vtable and six text fields that nothing managed reads.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 88)]
public struct PasswordRules
{
	[FieldOffset(4)] public int max_len;
	[FieldOffset(8)] public int min_len;
	[FieldOffset(12)] public int min_uppercase_len;
	[FieldOffset(16)] public int min_lowercase_len;
	[FieldOffset(20)] public int max_numeric_len;
	[FieldOffset(24)] public int min_numeric_len;
	[FieldOffset(28)] public int max_special_len;
	[FieldOffset(32)] public int min_special_len;
	[FieldOffset(36)] public int max_occurrence;
	[FieldOffset(40)] public int max_adjacent;
	[FieldOffset(44)] public PasswordRulesAlphaType alpha_type;
	[FieldOffset(48)] public bool allow_numeric;
	[FieldOffset(49)] public bool allow_special;
	[FieldOffset(50)] public bool numeric_start;
	[FieldOffset(51)] public bool numeric_end;
	[FieldOffset(52)] public bool special_start;
	[FieldOffset(53)] public bool special_end;
	[FieldOffset(80)] public bool not_same_as_prev;
	[FieldOffset(81)] public bool limit_num_same_chars_ap;
	[FieldOffset(84)] public int max_num_same_chars_ap;

	/// <summary>
	/// The destructor, as PasswordRulesDelete runs it.
	/// </summary>
	public unsafe void cleanup() {
		fixed (PasswordRules* h = &this)
			Module1.PasswordRulesDestroy(h);
	}
}

/// <summary>
/// Which letters a password may hold.
/// </summary>
public enum PasswordRulesAlphaType
{
	MixedCase = 0,
	UpperCase = 1,
	LowerCase = 2
}

internal partial class Module1
{
	internal static unsafe void PasswordRulesDestroy(PasswordRules* h)
	{
		// The block holds only numbers and flags, so the destructor has nothing to release.
	}
}
