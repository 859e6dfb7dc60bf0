/*
 * Holds an app ID, version and license ID, serialized as short XML attributes.
 */
using System;
using System.Xml.Serialization;

class LicenseInfo
{
	[XmlAttribute("a")] 
	public int AppID;

	[XmlAttribute("v")] 
	public String Version;

	[XmlAttribute("l")] 
	// License ID
	public String LicenseId;
}
