/*
 * Shared match type and mode name strings.
 */
namespace SSOConstants {
    public class AgentConstants {

	// Matchtype constants
	public static string MATCHTYPE_REGEX = "regex";
	public static string MATCHTYPE_EXACT = "exact";
	public static string MATCHTYPE_WILD = "wild";
	/// <summary>
	/// Static initialisers run in textual order, so this copies the exact value; placed above it,
	/// it would be null.
	/// </summary>
	public static string MATCHTYPE_DEFAULT = MATCHTYPE_EXACT;
	
	public static string AUTH_MODE = "VGOAUTHMODE";
	public static string CHANGE_LOGON_MODE = "VGOCHANGELOGONMODE";
    }
}
