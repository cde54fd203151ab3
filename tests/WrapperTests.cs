using PasswordGenerator;
using Xunit;

public class WrapperTests
{
	[Fact]
	public void WrappersTakeEveryRuleAndDisposeTwiceWithoutFault()
	{
		PasswordRulesWrapper rules = new PasswordRulesWrapper();
		rules.MaxLen = 12;
		rules.MinLen = 8;
		rules.MinUppercaseLen = 1;
		rules.MinLowercaseLen = 1;
		rules.MaxNumericLen = 3;
		rules.MinNumericLen = 1;
		rules.MaxSpecialLen = 2;
		rules.MinSpecialLen = 1;
		rules.MaxOccurrence = 2;
		rules.MaxAdjacent = 1;
		rules.AlphaType = PasswordRulesAlphaType.MixedCase;
		rules.AllowNumeric = true;
		rules.AllowSpecial = true;
		rules.NumericStart = true;
		rules.NumericEnd = true;
		rules.SpecialStart = false;
		rules.SpecialEnd = false;
		rules.NotSameAsPrevious = true;
		rules.LimitNumSameCharsAP = true;
		rules.MaxNumSameCharsAP = 4;
		RandomNumberGeneratorWrapper rng = new RandomNumberGeneratorWrapper(7);
		PasswordGeneratorWrapper generator = new PasswordGeneratorWrapper(rules, rng);

		generator.Dispose();
		generator.Dispose();
		rng.Dispose();
		rng.Dispose();
		rules.Dispose();
		rules.Dispose();
	}
}
