using System;

/// <summary>
/// A purchased licence as ProjectXmlWriter writes it.
/// </summary>
class License
{
	public enum LicenseType
	{
		None,
		Basic,
		Pro,
		Ultimate
	}

	public String Name;
	public String LicensedTo;
	public String PurchasedFrom;
	public String LicenseKey;
	public String TransactionNumber;
	public String Product;
	public DateTime PurchaseDate;
	public LicenseType Type;
	public DateTime ExpirationDate;
}
