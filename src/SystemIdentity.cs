using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

class SystemIdentity
{
	private static string usID = string.Empty;
	
	public static String MachineId
	{
		get
		{
			// Built once per process and cached. Changing any source property, its order or the
			// separators changes every machine ID.
			if (string.IsNullOrEmpty(usID))
			{
                usID = GetHash(String.Concat(StringTable.dlf(17046), CpuID, StringTable.dlf(17054), BIOSId, StringTable.dlf(17028), MainBoardId));
            }
			return usID;
		}
	}
	
	private static string GetHash(string s)
	{
		// Non-ASCII characters become '?' under ASCIIEncoding before hashing.
		MD5 sec = new MD5CryptoServiceProvider();
		ASCIIEncoding enc = new ASCIIEncoding();
		byte[] bt = enc.GetBytes(s);

        return GetHexString(sec.ComputeHash(bt));
	}

	private static string GetHexString(byte[] bt)
	{
		string s = string.Empty;

		for (int i = 0; i < bt.Length; i++)
		{
			byte b = bt[i];
			int n, n1, n2;
			n = (int)b;
			n1 = n & 15;
			n2 = (n >> 4) & 15;
			if (n2 > 9)
				s += ((char)(n2 - 10 + (int)'A')).ToString();
			else
				s += n2.ToString();
			if (n1 > 9)
				s += ((char)(n1 - 10 + (int)'A')).ToString();
			else
				s += n1.ToString();
			// Upper-case hex with a dash after every second byte except the last. A 16-byte MD5
			// gives 32 hex digits and 7 dashes, for example "0AFF-...". The byte 0xAF becomes
			// "AF".
			if ((i + 1) != bt.Length && (i + 1)%2 == 0) s += "-";
		}
		return s;
	}

	#region Win32

	/// <summary>
	/// Look up the field "ClassKey" of the first "ClassObject" instance whose field "ClassCode" has the expected value.
	/// </summary>
	private static string GetStr(string ClassObject, string ClassKey, string ClassCode)
	{
		string s = string.Empty;
		ManagementClass mc = new ManagementClass(ClassObject);
		ManagementObjectCollection moc = mc.GetInstances();
		foreach (ManagementObject mo in moc)
		{
			object k;
			k = mo[ClassCode];

            // Only instances whose ClassCode value matches as a string are read.
            if (k.ToString() != StringTable.dlf(17074))
			{
				continue;
			}
			else
			{
				//Get out if we've already got a value
				if (s != string.Empty)
				{
					continue;
				}

				// Get the data
				try
				{
					// A missing or null value throws, is swallowed, and the search moves on to the
					// next instance. The method returns empty if nothing is found.
					s = mo[ClassKey].ToString();
					break;
				}
				catch
				{
				}
			}
		}
		return s;
	}

	/// <summary>
	/// Truncated query method, taken from above. This one just returns the
	/// first thing it can find with a nonnull value. It should be used
	/// sparsely against keys that are not supposed to be different across multiple items.
	/// </summary>
	private static string GetStr(string ClassObject, string ClassKey)
	{
		string s = string.Empty;
		ManagementClass mc = new ManagementClass(ClassObject);
		ManagementObjectCollection moc = mc.GetInstances();
		foreach (ManagementObject mo in moc)
		{

			if (s != string.Empty)
			{
				continue;
			}

			//You only get one shot at this.
			try
			{
				s = mo[ClassKey].ToString();
				break;
			}
			catch
			{

			}
		}
		return s;
	}

    private static string CpuID
    {
        get
        {
            string id;

            // Falls back through the processor properties in order. The later properties are tried
            // only when the earlier ones come back empty.
            id = GetStr("Win32_Processor", "UniqueID");                

            if (id == string.Empty)
            {
                id = GetStr("Win32_Processor", "ProcessorId");

                if (id == string.Empty)
                {
                    id = GetStr("Win32_Processor", StringTable.dlf(17112));

                    if (id == string.Empty)
                    {
                        id = GetStr("Win32_Processor", "Manufacturer");
                    }

                    id += GetStr("Win32_Processor", StringTable.dlf(17102));
                }
            }                

            return id;
        }
    }

	private static string MainBoardId
	{
		get
		{
			string id = GetStr(StringTable.dlf(16935), StringTable.dlf(16983))
                + GetStr(StringTable.dlf(16935), "Manufacturer")
                + GetStr(StringTable.dlf(16935), StringTable.dlf(17112))
                + GetStr(StringTable.dlf(16935), StringTable.dlf(16904));
            				
			return id;
		}
	}

    private static string BIOSId
    {
        get
        {
            var id = GetStr("Win32_BIOS", "Manufacturer") // BIOS Manufacturer
                + GetStr("Win32_BIOS", StringTable.dlf(17125))
                + GetStr("Win32_BIOS", StringTable.dlf(16923))
                + GetStr("Win32_BIOS", StringTable.dlf(16904))
                + GetStr("Win32_BIOS", StringTable.dlf(16955))
                + GetStr("Win32_BIOS", StringTable.dlf(25366));

            return id;
        }
    }
	#endregion
}
