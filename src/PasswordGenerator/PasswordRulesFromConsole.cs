/// <summary>
/// The concrete rules class that PasswordRulesWrapper allocates.
/// </summary>
internal struct PasswordRulesFromConsole
{
	public PasswordRules m_rules;

	public unsafe PasswordRules* init() {
		fixed (PasswordRulesFromConsole* h = &this)
			return Module1.PasswordRulesInit((PasswordRules*) h);
	}
}
