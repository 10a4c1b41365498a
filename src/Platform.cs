/// <summary>
/// Two platform values, Google and Amazon; nothing here selects between them.
/// </summary>
public enum Platform
{
	Google,
	Amazon
}
