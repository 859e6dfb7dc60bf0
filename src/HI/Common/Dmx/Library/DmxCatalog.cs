/*
 * DMX fixture catalog, stored as deflate-compressed XML of companies and their devices. Load reads
 * either the bundled catalog under the application folder or the user catalog under the app data
 * folder, and falls back to an empty catalog on any error. Save writes through a temporary file.
 * CombinedCatalog loads both files again on each access and merges user companies into bundled
 * ones by name.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using HI.Common.Properties;
using System.IO.Compression;

namespace HI.Common.Dmx.Library
{
    public class DmxCatalog
    {
        public static DmxCatalog Load(bool spaghettiCatalog)
        {
            DmxCatalog catalog;
            // true picks the extra subfolder under the application startup path; false picks the
            // data folder without that subfolder.
            string path = spaghettiCatalog ?
                System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Resources.dmxFolderName, Resources.spaghettiSubFolderName, Resources.dmxCatalogFileName) :
                System.IO.Path.Combine(AppDataPaths.DataFolder, Resources.dmxFolderName, Resources.dmxCatalogFileName);
 

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(DmxCatalog));
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are refused and no resolver is set, so the reader never fetches external
                // entities or documents.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (FileStream fs = File.OpenRead(path))
                using (DeflateStream ds = new DeflateStream(fs, CompressionMode.Decompress))
                using (XmlReader reader = XmlReader.Create(ds, settings))
                {
                    catalog = xs.Deserialize(reader) as DmxCatalog;
                }
            }
            catch
            {
                // A missing, unreadable or malformed file yields an empty catalog instead of an
                // exception.
                catalog = new DmxCatalog();
            }
 
            return catalog;
        }
		/// <summary>
		/// Overwrites fileName; errors are passed on to the caller and the previous file is kept
		/// when writing fails.
		/// </summary>
		public void Save(string fileName) {
            // The temporary file sits next to the target, named with a .tmp suffix.
            string tempName = fileName + ".tmp";
            try {
                using (FileStream fs = File.Open(tempName, FileMode.Create, FileAccess.Write, FileShare.None))
                using (DeflateStream ds = new DeflateStream(fs, CompressionMode.Compress))
                {
                	XmlSerializer xs = new XmlSerializer(typeof(DmxCatalog));
                    xs.Serialize(ds, this);
    	       }
                // This copy runs only after the using blocks dispose the deflate stream, which
                // flushes the compressed data, so the target is replaced by the complete output.
                File.Copy(tempName, fileName, true);
                File.Delete(tempName);
            } catch {
                // Deletes the partial temporary file, ignores any error from that cleanup, and
                // then rethrows the original exception.
                try { File.Delete(tempName); } catch { }
                throw;
            }
		}

        /// <summary>
        /// Each access reads and decompresses the file again; nothing is cached.
        /// </summary>
        public static DmxCatalog SpaghettiCatalog
        {
            get
            {
                return Load(true);
            }
        }

        public static DmxCatalog UserCatalog
        {
            get
            {
                return Load(false);
            }
        }

        public static DmxCatalog CombinedCatalog 
        {
            get
            {
                Dictionary<string, Company> companies = new Dictionary<string, Company>();

                Company[] spaghettiCompanies = SpaghettiCatalog.Companies;

                foreach (Company company in spaghettiCompanies) {
                    // Bundled companies go in first, keyed by name, so they are the ones that user
                    // entries merge into.
                    companies.Add(company.Name, company);
                }

                Company[] userCompanies = UserCatalog.Companies;
                Company existingCompany;

                foreach (Company company in userCompanies) {
                    if (companies.TryGetValue(company.Name, out existingCompany)) {
                        // A user company that shares a bundled company's name has its devices
                        // appended to the bundled entry, with no check for duplicate devices. Both
                        // catalogs are freshly loaded, so this change affects only the returned
                        // result.
                        existingCompany.Devices.AddRange(company.Devices);
                        continue;
                    }

                    companies.Add(company.Name, company);
                }

                DmxCatalog catalog = new DmxCatalog();
                catalog.Companies = new Company[companies.Count];

                companies.Values.CopyTo(catalog.Companies, 0);
                
                return catalog;
            }
        }

        /// <summary>
        /// Starts empty, so a new catalog, including the fallback from Load, has an empty array
        /// rather than null.
        /// </summary>
        public Company[] Companies = new Company[]{};
    }
}
