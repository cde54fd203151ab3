// Native classes that only unreached Module1 code points at; nothing managed reads their fields.

internal struct PasswordRulesException
{
}

internal struct CGlobalFlag
{
}

internal struct CConsoleSupportHelper
{
}

internal struct DelayLoadHelper
{
}
