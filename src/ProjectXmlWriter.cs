/*
 * Serializes BlackList and License objects, and a bare License.LicenseType value, to XML on top of
 * the XmlSerializationWriter base. Each public Write...Document method starts the document. For a
 * null root it writes a null marker; otherwise it hands the object to a private writer that emits
 * a fixed sequence of child elements in no namespace. Enum values pass through WriteLicenseType,
 * both for the standalone document and for the Type element inside a License.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

/// <remarks/>
internal class ProjectXmlWriter : XmlSerializationWriter
{
	/// <remarks/>
	public void WriteIdsDocument(object o)
	{
		WriteStartDocument();
		if (o == null)
		{
			WriteNullTagLiteral("BlackList", string.Empty);
			return;
		}
		TopLevelElement();
		WriteBlackList("BlackList", string.Empty, (BlackList)o, true, false);
	}

	/// <remarks/>
	public void WriteLicenseDocument(object o)
	{
		WriteStartDocument();
		if (o == null)
		{
			WriteNullTagLiteral("License", string.Empty);
			return;
		}
		TopLevelElement();
		WriteLicense("License", string.Empty, (License)o, true, false);
	}

	/// <remarks/>
	public void WriteLicenseTypeDocument(object o)
	{
		WriteStartDocument();
		if (o == null)
		{
			// Unlike the other two documents, a null value here produces an empty LicenseType
			// element, not a nil one.
			WriteEmptyTag("LicenseType", string.Empty);
			return;
		}
		WriteElementString("LicenseType", string.Empty, WriteLicenseType((License.LicenseType)o));
	}

	/// <summary>
	/// Maps each of the four enum members to its name. Any other numeric value, such as a cast
	/// integer outside those members, throws with that number formatted in the invariant culture.
	/// </summary>
	private string WriteLicenseType(License.LicenseType v)
	{
		string s = null;
		switch (v)
		{
			case License.LicenseType.None:
				s = "None";
				break;
			case License.LicenseType.Basic:
				s = "Basic";
				break;
			case License.LicenseType.Pro:
				s = "Pro";
				break;
			case License.LicenseType.Ultimate:
				s = "Ultimate";
				break;
			default:
				throw CreateInvalidEnumValueException(((long)v).ToString(CultureInfo.InvariantCulture), "License.LicenseType");
		}
		return s;
	}

	private void WriteLicense(string n, string ns, License o, bool isNullable, bool needType)
	{
		if (o == null)
		{
			if (isNullable)
				WriteNullTagLiteral(n, ns);
			return;
		}

		// When no xsi:type is requested, the object must be exactly License; a derived type throws
		// instead of being written under this element name.
		if (!needType)
		{
			Type t = o.GetType();
			if (t != typeof(License))
				throw CreateUnknownTypeException(o);
		}

		WriteStartElement(n, ns, o, false, null);
		if (needType)
			WriteXsiType("License", string.Empty);

		WriteElementString("Name", string.Empty, o.Name);
		WriteElementString("LicensedTo", string.Empty, o.LicensedTo);
		WriteElementString("PurchasedFrom", string.Empty, o.PurchasedFrom);
		WriteElementString("LicenseKey", string.Empty, o.LicenseKey);
		WriteElementString("TransactionNumber", string.Empty, o.TransactionNumber);
		WriteElementString("Product", string.Empty, o.Product);
		// Dates are converted by FromDateTime and written raw, so the resulting text is not
		// escaped again.
		WriteElementStringRaw("PurchaseDate", string.Empty, FromDateTime(o.PurchaseDate));
		WriteElementString("Type", string.Empty, WriteLicenseType(o.Type));
		WriteElementStringRaw("ExpirationDate", string.Empty, FromDateTime(o.ExpirationDate));
		WriteEndElement(o);
	}

	private void WriteBlackList(string n, string ns, BlackList o, bool isNullable, bool needType)
	{
		if (o == null)
		{
			if (isNullable)
				WriteNullTagLiteral(n, ns);
			return;
		}

		if (!needType)
		{
			Type t = o.GetType();
			if (t != typeof(BlackList))
				throw CreateUnknownTypeException(o);
		}

		WriteStartElement(n, ns, o, false, null);
		if (needType)
			WriteXsiType("BlackList", string.Empty);

		string[] ids = o.IDs;
		// A null IDs array still yields an empty BlackList element. Each entry, duplicates
		// included, becomes its own ID child in array order.
		if (ids != null)
		{
			for (int i = 0; i < ids.Length; i++)
				WriteElementString("ID", string.Empty, ids[i]);
		}
		WriteEndElement(o);
	}

	/// <remarks/>
	protected override void InitCallbacks()
	{
	}
}
