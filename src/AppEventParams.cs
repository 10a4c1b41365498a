using System.Collections;

/// <summary>
/// An app event with parameters, queued until EvsarixController reports it.
/// </summary>
public class AppEventParams
{
	public string name;
	public Hashtable param;
}
