/*
 * Tests the password generator through its wrappers. Each test sets rules, draws a run of
 * passwords from one generator and checks each password by counting its character classes. Because
 * one generator produces the whole run, the rules about the previous password can be checked
 * between neighbours. The theory at the end checks that each contradictory rule set throws
 * ArgumentException and names the rule that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PasswordGenerator;
using Xunit;

public class PasswordTests
{
	const string Special = "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~";

	// Sets the rules as a caller does and generates count passwords in a row.
	static List<string> Generate(int count, Action<PasswordRulesWrapper> setRules)
	{
		using (PasswordRulesWrapper rules = new PasswordRulesWrapper())
		using (RandomNumberGeneratorWrapper rng = new RandomNumberGeneratorWrapper(1))
		using (PasswordGeneratorWrapper generator = new PasswordGeneratorWrapper(rules, rng))
		{
			// The generator borrows the rules block instead of copying it, so rules set here still
			// apply to every Generate below.
			setRules(rules);
			List<string> passwords = new List<string>();
			for (int i = 0; i < count; i++)
			{
				generator.Generate();
				passwords.Add(generator.Password);
			}
			return passwords;
		}
	}

	static bool IsSpecial(char c) => Special.Contains(c);

	[Fact]
	public void GeneratedPasswordsMeetEveryRuleSet()
	{
		// The minimums take 2+2+2+1 = 7 places and the length is drawn from 10 to 14. MaxAdjacent
		// 1 bars a character from standing next to itself.
		List<string> passwords = Generate(40, r =>
		{
			r.MinLen = 10; r.MaxLen = 14;
			r.MinUppercaseLen = 2; r.MinLowercaseLen = 2;
			r.AllowNumeric = true; r.MinNumericLen = 2; r.MaxNumericLen = 3;
			r.AllowSpecial = true; r.MinSpecialLen = 1; r.MaxSpecialLen = 2;
			r.MaxOccurrence = 2; r.MaxAdjacent = 1; r.NotSameAsPrevious = true;
		});

		foreach (string p in passwords)
		{
			Assert.InRange(p.Length, 10, 14);
			Assert.True(p.Count(char.IsAsciiLetterUpper) >= 2, p);
			Assert.True(p.Count(char.IsAsciiLetterLower) >= 2, p);
			Assert.InRange(p.Count(char.IsAsciiDigit), 2, 3);
			Assert.InRange(p.Count(IsSpecial), 1, 2);
			// The start and end flags aren't set here, so both ends must be letters.
			Assert.True(char.IsAsciiLetter(p[0]) && char.IsAsciiLetter(p[^1]), p);
			Assert.All(p.GroupBy(c => c), g => Assert.InRange(g.Count(), 1, 2));
			Assert.DoesNotContain(p.Zip(p.Skip(1)), pair => pair.First == pair.Second);
		}
		// NotSameAsPrevious only bars equal neighbours, so this check guards against a run of one
		// repeated password.
		Assert.True(passwords.Distinct().Count() > 1);
	}

	[Fact]
	public void EachClassKeepsItsMinimumAndMaximumAndStaysOutWhenForbidden()
	{
		Assert.All(Generate(20, r => { r.MinLen = r.MaxLen = 8; r.AllowNumeric = true; r.MinNumericLen = 3; r.MaxNumericLen = 3; }),
			p => Assert.True(p.Count(char.IsAsciiDigit) == 3 && !p.Any(IsSpecial), p));
		Assert.All(Generate(20, r => { r.MinLen = r.MaxLen = 8; r.AllowSpecial = true; r.MinSpecialLen = 2; r.MaxSpecialLen = 2; }),
			p => Assert.True(p.Count(IsSpecial) == 2 && !p.Any(char.IsAsciiDigit), p));
		// Each cap closes its class once it holds one character, and free draws then come from the
		// open classes only.
		Assert.All(Generate(20, r => { r.MinLen = r.MaxLen = 20; r.AllowNumeric = true; r.AllowSpecial = true; r.MaxNumericLen = 1; r.MaxSpecialLen = 1; }),
			p => Assert.True(p.Count(char.IsAsciiDigit) <= 1 && p.Count(IsSpecial) <= 1, p));
		// The 3 + 3 minimums fill all 6 places, so no free draw is left and each case appears
		// exactly 3 times.
		Assert.All(Generate(20, r => { r.MinLen = r.MaxLen = 6; r.MinUppercaseLen = 3; r.MinLowercaseLen = 3; }),
			p => Assert.True(p.Count(char.IsAsciiLetterUpper) == 3 && p.Count(char.IsAsciiLetterLower) == 3, p));
	}

	[Fact]
	public void AlphaTypeSelectsTheLetters()
	{
		Assert.All(Generate(20, r => { r.MinLen = r.MaxLen = 12; r.AlphaType = PasswordRulesAlphaType.UpperCase; }),
			p => Assert.True(p.All(char.IsAsciiLetterUpper), p));
		Assert.All(Generate(20, r => { r.MinLen = r.MaxLen = 12; r.AlphaType = PasswordRulesAlphaType.LowerCase; }),
			p => Assert.True(p.All(char.IsAsciiLetterLower), p));
		List<string> mixed = Generate(20, r => { r.MinLen = r.MaxLen = 12; r.AlphaType = PasswordRulesAlphaType.MixedCase; });
		Assert.True(mixed.All(p => p.All(char.IsAsciiLetter)) && mixed.Any(p => p.Any(char.IsAsciiLetterUpper) && p.Any(char.IsAsciiLetterLower)));
	}

	[Fact]
	public void DigitsAndSpecialCharactersStartAndEndOnlyWhereAllowed()
	{
		// The minimums fill 3 of the 5 places, and the 2 free draws may add more digits. A draw
		// with fewer than two letters can't put a letter at each end, so it returns null and the
		// generator tries again.
		Assert.All(Generate(30, r => { r.MinLen = r.MaxLen = 5; r.AllowNumeric = true; r.MinNumericLen = 2; r.AllowSpecial = true; r.MinSpecialLen = 1; }),
			p => Assert.True(char.IsAsciiLetter(p[0]) && char.IsAsciiLetter(p[^1]), p));
		Assert.All(Generate(10, r => { r.MaxLen = 3; r.MinNumericLen = 3; r.AllowNumeric = true; r.NumericStart = true; r.NumericEnd = true; }),
			p => Assert.True(p.Length == 3 && p.All(char.IsAsciiDigit), p));
		Assert.All(Generate(10, r => { r.MaxLen = 2; r.MinSpecialLen = 2; r.AllowSpecial = true; r.SpecialStart = true; r.SpecialEnd = true; }),
			p => Assert.True(p.Length == 2 && p.All(IsSpecial), p));
	}

	[Fact]
	public void OccurrenceAndAdjacencyAreLimited()
	{
		Assert.All(Generate(10, r => { r.MinLen = r.MaxLen = 26; r.AlphaType = PasswordRulesAlphaType.UpperCase; r.MaxOccurrence = 1; }),
			p => Assert.Equal(26, p.Distinct().Count()));
		// With 10 digits allowed at most 3 times each, 30 places force exactly 3 of every digit.
		Assert.All(Generate(10, r => { r.MinLen = r.MaxLen = 30; r.AllowNumeric = true; r.MinNumericLen = 30; r.NumericStart = true; r.NumericEnd = true; r.MaxOccurrence = 3; r.MaxAdjacent = 1; }),
			p =>
			{
				Assert.All(p.GroupBy(c => c), g => Assert.Equal(3, g.Count()));
				Assert.DoesNotContain(p.Zip(p.Skip(1)), pair => pair.First == pair.Second);
			});
	}

	[Fact]
	public void EachPasswordKeepsThePreviousPasswordRules()
	{
		List<string> different = Generate(60, r => { r.MaxLen = 1; r.AllowNumeric = true; r.MinNumericLen = 1; r.NumericStart = true; r.NumericEnd = true; r.NotSameAsPrevious = true; });
		Assert.DoesNotContain(different.Zip(different.Skip(1)), pair => pair.First == pair.Second);
		// With a limit of 0, no character may repeat the one at the same position in the previous
		// password.
		List<string> shifted = Generate(60, r => { r.MinLen = r.MaxLen = 3; r.AllowNumeric = true; r.MinNumericLen = 3; r.NumericStart = true; r.NumericEnd = true; r.LimitNumSameCharsAP = true; r.MaxNumSameCharsAP = 0; });
		Assert.DoesNotContain(shifted.Zip(shifted.Skip(1)), pair => pair.First.Zip(pair.Second).Any(c => c.First == c.Second));
	}

	public static TheoryData<Action<PasswordRulesWrapper>, string> Contradictions = new TheoryData<Action<PasswordRulesWrapper>, string>
	{
		{ r => r.MaxLen = 0, "MaxLen (0)" },
		{ r => { r.MinLen = 12; r.MaxLen = 8; }, "MinLen (12)" },
		{ r => { r.MaxLen = 5; r.AlphaType = PasswordRulesAlphaType.LowerCase; r.MinUppercaseLen = 1; }, "MinUppercaseLen" },
		{ r => { r.MaxLen = 5; r.MinNumericLen = 1; }, "MinNumericLen" },
		{ r => { r.MaxLen = 8; r.AllowSpecial = true; r.MinSpecialLen = 3; r.MaxSpecialLen = 2; }, "MaxSpecialLen (2)" },
		{ r => { r.MaxLen = 5; r.MinUppercaseLen = 3; r.MinLowercaseLen = 3; }, "minimums" },
		{ r => { r.MinLen = r.MaxLen = 27; r.AlphaType = PasswordRulesAlphaType.UpperCase; r.MaxOccurrence = 1; }, "No password" },
		{ r => { r.MaxLen = 1; r.AllowNumeric = true; r.MinNumericLen = 1; r.NumericStart = true; }, "No password" },
	};

	[Theory]
	[MemberData(nameof(Contradictions))]
	public void RulesThatCannotAllHoldThrowNamingTheRule(Action<PasswordRulesWrapper> setRules, string rule)
	{
		ArgumentException e = Assert.Throws<ArgumentException>(() => Generate(1, setRules));
		Assert.Contains(rule, e.Message);
	}
}
