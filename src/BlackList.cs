using System;

/// <summary>
/// Licence IDs that are no longer accepted, as ProjectXmlWriter writes them.
/// </summary>
class BlackList
{
	public String[] IDs;
}
