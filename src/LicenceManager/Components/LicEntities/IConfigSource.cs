/*
 * Builds and reads licence documents on the vendor side. The parameterless constructor starts an
 * empty /Licence/Data with a new GUID Id, and the other constructor loads the XML stored in a
 * LicenceInfo's LicenceKey. Setters write one child of Data and replace any existing value, while
 * domains, modules and module versions are appended as repeated elements. Getters read missing
 * fields as empty strings. vpmQ3ohm7 derives Identifier from Product, so it must run after the
 * product is set, and ynqFKu9Eo writes the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GalvaRio.LicenceManager.Components.LicEntities;

namespace NDs1qZ3y4efMbU0aea
{
    /// <summary>
    /// The vendor side's licence builder: the licence document (/Licence/Data, the format the licence client's
    /// HostCaching.HostCacheEntry reads) made from an order, stored with the licence record and written out
    /// as the .lic file. The vendor's private key is not in the project, so the document is not signed.
    /// </summary>
    internal class IConfigSource
    {
        /// <summary>
        /// Only Issued and Start use this month/day/year invariant form. Expiry is stored as the
        /// caller's text.
        /// </summary>
        private const string DateFormat = "MM/dd/yyyy";

        public IConfigSource()
        {
            Omfb9P9jAU = new XmlDocument();
            // Licence is the root and Data its child, whose outer XML the client verifies.
            Omfb9P9jAU.AppendChild(Omfb9P9jAU.CreateElement("Licence")).AppendChild(Omfb9P9jAU.CreateElement("Data"));
            // Each new licence gets a fresh GUID Id, which the client also feeds into its cipher
            // key.
            Set("Id", Guid.NewGuid().ToString());
        }

        public IConfigSource(LicenceInfo licence)
        {
            Omfb9P9jAU = new XmlDocument();
            // With no resolver, LoadXml does not fetch external entities named in the stored XML.
            Omfb9P9jAU.XmlResolver = null;
            Omfb9P9jAU.LoadXml(licence.LicenceKey);
        }

        // the licence document
        public XmlDocument Omfb9P9jAU { get; private set; }

        private XmlNode Data
        {
            // Null when the loaded XML has no /Licence/Data, in which case every accessor throws.
            get { return Omfb9P9jAU.SelectSingleNode("/Licence/Data"); }
        }

        private string Get(string name)
        {
            XmlNode node = Data.SelectSingleNode(name);
            return node == null ? "" : node.InnerText;
        }

        /// <summary>
        /// Updates the first matching child or appends one, so a second call replaces the value
        /// instead of adding an element.
        /// </summary>
        private void Set(string name, string value)
        {
            (Data.SelectSingleNode(name) ?? Data.AppendChild(Omfb9P9jAU.CreateElement(name))).InnerText = value;
        }

        private List<string> Values(string path)
        {
            List<string> values = new List<string>();
            // path is relative to Data.
            foreach (XmlNode node in Data.SelectNodes(path))
            {
                values.Add(node.InnerText);
            }
            return values;
        }

        private DateTime GetDate(string name)
        {
            DateTime date;
            // A missing or unparsable value gives DateTime.MinValue.
            return DateTime.TryParseExact(Get(name), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        /// <summary>
        /// Invariant text writes 2.0 as "2" and 1.5 as "1.5", which the client parses back with the
        /// same culture.
        /// </summary>
        public void BwFe0TmSQ(double format) { Set("Format", format.ToString(CultureInfo.InvariantCulture)); }
        public void Dt75OIlSG(string licenceType) { Set("Type", licenceType); }
        public void aUv07Hq5a(string product) { Set("Product", product); }
        public void obBbbJT5KW(string major) { Set("Major", major); }
        public void IdDbgjLGvg(string minor) { Set("Minor", minor); }
        public void rmwbQsv1ne(string period) { Set("Period", period); }
        public void dbbVkuLR4(string company) { Set("Customer", company); }
        public void SkNHnVTQb(string email) { Set("Email", email); }
        public void dR2OQHL3Q(string expiry) { Set("Expiry", expiry); }
        public void HU1bIOVGy1(DateTime issued) { Set("Issued", issued.ToString(DateFormat, CultureInfo.InvariantCulture)); }
        public void rKUbKIbI03(DateTime start) { Set("Start", start.ToString(DateFormat, CultureInfo.InvariantCulture)); }

        public void CO08ZcPXw(string domain)
        {
            // Domains is created on the first call. Each call appends a Domain, duplicates
            // included.
            XmlNode domains = Data.SelectSingleNode("Domains") ?? Data.AppendChild(Omfb9P9jAU.CreateElement("Domains"));
            domains.AppendChild(Omfb9P9jAU.CreateElement("Domain")).InnerText = domain;
        }

        // a module the licence covers
        public void AJhUODrpX(string moduleCode)
        {
            XmlNode modules = Data.SelectSingleNode("Modules") ?? Data.AppendChild(Omfb9P9jAU.CreateElement("Modules"));
            XmlElement module = Omfb9P9jAU.CreateElement("Module");
            // The code is kept as an attribute, which GlrPaJYgX matches on.
            module.SetAttribute("code", moduleCode);
            modules.AppendChild(module);
        }

        // a version of a module the licence covers
        public void GlrPaJYgX(string moduleCode, string versionId)
        {
            // Single quotes are stripped so the code cannot end the XPath literal. AJhUODrpX must
            // first add the same code, or module is null and AppendChild throws.
            XmlElement module = (XmlElement)Data.SelectSingleNode("Modules/Module[@code='" + moduleCode.Replace("'", "") + "']");
            module.AppendChild(Omfb9P9jAU.CreateElement("Version")).InnerText = versionId;
        }

        public string XhOu4CZX1() { return Get("Type"); }
        public string nNcbHjxtsv() { return Get("Id"); }
        public string Ph4soVUWC() { return Get("ProductCode"); }
        /// <summary>
        /// Unlike the other getters, throws FormatException when Format is missing or not a number.
        /// </summary>
        public double usYaA1Nv8() { return double.Parse(Get("Format"), CultureInfo.InvariantCulture); }
        public string Hc8b1TA3aY() { return Get("FunctionLevel"); }
        public string CEBbjSXdud() { return Get("Major"); }
        public string NtablxfCZF() { return Get("Minor"); }
        public string rVb7odXHN() { return Get("Customer"); }
        public string LIStuAsSp() { return Get("Email"); }
        public string FWRwI63UK() { return Get("Expiry"); }
        public DateTime W39bLFAH4S() { return GetDate("Issued"); }
        public DateTime wAPbmbKJ7C() { return GetDate("Start"); }
        public string FDhnPp5k9() { return Get("Product"); }
        public string SYiWNoPcw() { return Get("Period"); }
        /// <summary>
        /// Two domains give "a.com,b.com", and none gives an empty string.
        /// </summary>
        public string FCxkSRV23() { return string.Join(",", Values("Domains/Domain").ToArray()); }

        // the identifier of the licensed module (its folder name), which names the licence file
        public string QmM4tJO82() { return Get("Identifier"); }

        // completes the licence: the identifier of the licensed module (the product name without spaces)
        public void vpmQ3ohm7()
        {
            // Spaces are removed, so Product "Content Manager" gives "ContentManager". An unset
            // Product gives an empty Identifier.
            Set("Identifier", Get("Product").Replace(" ", ""));
        }

        // writes the licence file
        public void ynqFKu9Eo(string path)
        {
            // Saves the whole document under Licence, Data included.
            Omfb9P9jAU.Save(path);
        }
    }
}
