// The library's start: prints COUNT passwords that meet the rules given as Property=Value.
using System;
using System.Reflection;
using PasswordGenerator;

static class Example
{
	static int Main(string[] args) {
		if (args.Length == 0) {
			Console.Error.WriteLine("usage: COUNT [Property=Value ...], Property a PasswordRulesWrapper rule");
			return 2;
		}
		try {
			// The rules are set after the generator is built, so every property given on the
			// command line applies to the first Generate call.
			using (PasswordRulesWrapper rules = new PasswordRulesWrapper())
			using (RandomNumberGeneratorWrapper rng = new RandomNumberGeneratorWrapper(Environment.TickCount))
			using (PasswordGeneratorWrapper generator = new PasswordGeneratorWrapper(rules, rng)) {
				foreach (string arg in args[1..]) {
					// Split at the first '=' only, so a value may contain '='. An argument with no
					// '=' gives one part and is rejected below.
					string[] pair = arg.Split('=', 2);
					PropertyInfo rule = typeof(PasswordRulesWrapper).GetProperty(pair[0]);
					if (rule == null || rule.SetMethod == null || pair.Length < 2)
						throw new ArgumentException($"No rule to set in '{arg}'.");
					Type type = rule.PropertyType;
					// Enum rules take a member name, as in AlphaType=UpperCase; the others convert
					// from text, as in MaxLen=12.
					rule.SetValue(rules, type.IsEnum ? Enum.Parse(type, pair[1]) : Convert.ChangeType(pair[1], type));
				}
				// A count of zero or less prints nothing. A count that isn't a number throws
				// FormatException, which returns 1.
				for (int i = int.Parse(args[0]); i > 0; i--) {
					generator.Generate();
					Console.WriteLine(generator.Password);
				}
			}
			return 0;
		} catch (Exception e) when (e is ArgumentException || e is FormatException) {
			Console.Error.WriteLine(e.Message);
			return 1;
		} finally {
			SSOSupport.ShutdownEvent.ShuttingDown();
		}
	}
}
