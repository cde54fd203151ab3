using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal partial class Module1
{
	// The character classes a password draws from: capitals, small letters, digits, special.
	static readonly string[] passwordClasses = {
		"ABCDEFGHIJKLMNOPQRSTUVWXYZ",
		"abcdefghijklmnopqrstuvwxyz",
		"0123456789",
		"!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"
	};
	static readonly string[] passwordClassNames = { "Uppercase", "Lowercase", "Numeric", "Special" };
	const int passwordTries = 1000;

	/// <summary>
	/// A password that meets every rule of the generator's PasswordRules, each random choice drawn
	/// from its random source. Rules that can't all hold throw ArgumentException.
	/// </summary>
	internal static unsafe string GeneratePasswordText(GeneratePassword* h, string previous)
	{
		PasswordRules* r = *(PasswordRules**)h;
		IRandomNumberGenerator* rng = *(IRandomNumberGenerator**)((byte*)h + 8);
		int[] min = { Math.Max(r->min_uppercase_len, 0), Math.Max(r->min_lowercase_len, 0), Math.Max(r->min_numeric_len, 0), Math.Max(r->min_special_len, 0) };
		int[] max = { 0, 0, r->max_numeric_len, r->max_special_len };
		bool[] allowed = { r->alpha_type != PasswordRulesAlphaType.LowerCase, r->alpha_type != PasswordRulesAlphaType.UpperCase, r->allow_numeric, r->allow_special };
		if (r->max_len < 1)
			throw new ArgumentException($"MaxLen ({r->max_len}) is below 1.");
		if (r->min_len > r->max_len)
			throw new ArgumentException($"MinLen ({r->min_len}) is above MaxLen ({r->max_len}).");
		for (int c = 0; c < passwordClasses.Length; c++)
		{
			string name = passwordClassNames[c];
			if (min[c] > 0 && !allowed[c])
				throw new ArgumentException($"Min{name}Len ({min[c]}) asks for characters that the rules forbid.");
			if (max[c] > 0 && max[c] < min[c])
				throw new ArgumentException($"Max{name}Len ({max[c]}) is below Min{name}Len ({min[c]}).");
		}
		if (min.Sum() > r->max_len)
			throw new ArgumentException($"The minimums together ({min.Sum()}) exceed MaxLen ({r->max_len}).");
		for (int t = 0; t < passwordTries; t++)
		{
			string password = TryPassword(r, rng, min, max, allowed, previous);
			if (password != null && !(r->not_same_as_prev && password == previous))
				return password;
		}
		throw new ArgumentException($"No password meets all the rules within {passwordTries} tries.");
	}

	// One try: null where the random choices led to a dead end.
	static unsafe string TryPassword(PasswordRules* r, IRandomNumberGenerator* rng, int[] min, int[] max, bool[] allowed, string previous)
	{
		int shortest = Math.Max(Math.Max(r->min_len, 1), min.Sum());
		int length = shortest + PasswordDraw(rng, r->max_len - shortest + 1);
		// Each class's minimum first; every other position draws from all the characters of the
		// classes that are allowed and below their maximum.
		List<int> classes = new List<int>();
		int[] count = new int[passwordClasses.Length];
		for (int c = 0; c < passwordClasses.Length; c++)
			for (int i = 0; i < min[c]; i++, count[c]++)
				classes.Add(c);
		while (classes.Count < length)
		{
			bool[] open = Enumerable.Range(0, passwordClasses.Length).Select(c => allowed[c] && (max[c] <= 0 || count[c] < max[c])).ToArray();
			int v = PasswordDraw(rng, Enumerable.Range(0, passwordClasses.Length).Where(c => open[c]).Sum(c => passwordClasses[c].Length));
			int k = 0;
			for (; !open[k] || v >= passwordClasses[k].Length; k++)
				if (open[k])
					v -= passwordClasses[k].Length;
			classes.Add(k);
			count[k]++;
		}
		for (int i = length - 1; i > 0; i--)
			PasswordSwap(classes, i, PasswordDraw(rng, i + 1));
		// Digits and special characters stand first or last only where the rules let them.
		bool[] canStart = { true, true, r->numeric_start, r->special_start };
		bool[] canEnd = { true, true, r->numeric_end, r->special_end };
		int first = classes.FindIndex(c => canStart[c] && (length > 1 || canEnd[c]));
		if (first < 0)
			return null;
		PasswordSwap(classes, 0, first);
		if (length > 1)
		{
			int last = classes.FindLastIndex(c => canEnd[c]);
			if (last < 1)
				return null;
			PasswordSwap(classes, length - 1, last);
		}
		StringBuilder password = new StringBuilder(length);
		Dictionary<char, int> seen = new Dictionary<char, int>();
		int run = 0, same = 0;
		for (int i = 0; i < length; i++)
		{
			char prev = i < previous.Length ? previous[i] : '\0';
			List<char> fit = passwordClasses[classes[i]].Where(ch =>
				(r->max_occurrence <= 0 || seen.GetValueOrDefault(ch) < r->max_occurrence)
				&& (r->max_adjacent <= 0 || i == 0 || password[i - 1] != ch || run < r->max_adjacent)
				&& !(r->limit_num_same_chars_ap && ch == prev && same >= r->max_num_same_chars_ap)).ToList();
			if (fit.Count == 0)
				return null;
			char pick = fit[PasswordDraw(rng, fit.Count)];
			run = i > 0 && password[i - 1] == pick ? run + 1 : 1;
			same += pick == prev ? 1 : 0;
			seen[pick] = seen.GetValueOrDefault(pick) + 1;
			password.Append(pick);
		}
		return password.ToString();
	}

	// A value in 0..n-1: enough 15-bit draws to cover n, the top values rejected so that every
	// value is equally likely.
	static unsafe int PasswordDraw(IRandomNumberGenerator* rng, int n)
	{
		long range = 32768, v;
		while (range < n)
			range <<= 15;
		do
		{
			v = 0;
			for (long span = 1; span < range; span <<= 15)
				v = (v << 15) | (long)rng->Next(rng);
		}
		while (v >= range - range % n);
		return (int)(v % n);
	}

	static void PasswordSwap(List<int> list, int i, int j)
	{
		(list[i], list[j]) = (list[j], list[i]);
	}
}
