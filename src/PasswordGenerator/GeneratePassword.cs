/// <summary>
/// The native generator: it borrows the rules and the random source that its wrapper was given.
/// </summary>
internal unsafe struct GeneratePassword
{
	public PasswordRules* m_rules;
	public IRandomNumberGenerator* m_rng;

	public GeneratePassword* init(PasswordRules* rules, IRandomNumberGenerator* rng) {
		fixed (GeneratePassword* h = &this)
			return Module1.GeneratePasswordInit(h, rules, rng);
	}

	public void cleanup() {
		fixed (GeneratePassword* h = &this)
			Module1.GeneratePasswordDestroy(h);
	}
}
