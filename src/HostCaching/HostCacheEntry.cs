using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;
using Licensing;
using ManagedCryptography;

namespace HostCaching
{
    /// <summary>
    /// The licence file the licence client reads: the vendor's licence data (/Licence/Data), signed with the
    /// vendor's private key (/Licence/Signature), and the state the online check keeps (/Licence/State).
    /// The signature is verified with the vendor's public key. That key is not in the project, so no
    /// signature verifies and every licence file is refused with a LicenseKeyException.
    /// </summary>
    internal class HostCacheEntry
    {
        // The vendor's public key, as <RSAKeyValue> XML. It is not in the project.
        private const string VendorPublicKey = "";
        private const string DateFormat = "yyyy-MM-dd";

        private readonly XmlDocument document = new XmlDocument();
        private readonly string filePath;

        public HostCacheEntry(string licenceFilePath)
        {
            filePath = licenceFilePath;
            try
            {
                document.XmlResolver = null;
                document.Load(licenceFilePath);
                byte[] data = Encoding.UTF8.GetBytes(document.SelectSingleNode("/Licence/Data").OuterXml);
                byte[] signature = Convert.FromBase64String(document.SelectSingleNode("/Licence/Signature").InnerText);
                ManagedRsa rsa = new ManagedRsa(2048);
                rsa.FromXmlString(VendorPublicKey);
                if (rsa.VerifyData(data, new SHA256Managed(), signature))
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
            throw new LicenseKeyException();
        }

        private string Data(string name)
        {
            XmlNode node = document.SelectSingleNode("/Licence/Data/" + name);
            return node == null ? "" : node.InnerText;
        }

        private List<string> Values(string path)
        {
            List<string> values = new List<string>();
            foreach (XmlNode node in document.SelectNodes(path))
            {
                values.Add(node.InnerText);
            }
            return values;
        }

        private XmlNode State(string name)
        {
            XmlNode licence = document.DocumentElement;
            XmlNode state = licence.SelectSingleNode("State") ?? licence.AppendChild(document.CreateElement("State"));
            return state.SelectSingleNode(name) ?? state.AppendChild(document.CreateElement(name));
        }

        private DateTime StateDate(string name)
        {
            DateTime date;
            return DateTime.TryParseExact(State(name).InnerText, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        private byte[] CipherKey()
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(Data("Id") + Data("ProductKey")));
            }
        }

        public string GetContactEmail() { return Data("Email"); }
        public string GetProductCode() { return Data("ProductCode"); }
        public string GetIdentifier() { return Data("Identifier"); }
        public string GetMajorVersion() { return Data("Major"); }
        public string GetMinorVersion() { return Data("Minor"); }
        public string GetProductKey() { return Data("ProductKey"); }
        public string GetExpiryDate() { return Data("Expiry"); }
        public string GetBaseUrl() { return Data("BaseUrl"); }
        public bool IsStrict() { return Data("Strict") == "true"; }
        public List<string> GetServerNames() { return Values("/Licence/Data/Servers/Server"); }
        public string GetFilePath() { return filePath; }

        // the domains: the licensed ones and those the vendor added by the online check
        public List<string> lwtw4of5mA()
        {
            List<string> domains = Values("/Licence/Data/Domains/Domain");
            domains.AddRange(Values("/Licence/State/Domains/Domain"));
            return domains;
        }

        public string GyUwTEdSRq() { return Data("Customer"); }
        public string O0BwpyxVqE() { return Data("Type"); }
        public string EVLwzl4mvU() { return Data("Product"); }
        public string HCxOFjhV25() { return Data("FunctionLevel"); }
        public string xNbwaprSX5() { return Data("Release"); }
        public ICollection BL5O7Z2MZU() { return Values("/Licence/Data/Modules/Module"); }

        // expired
        public bool iV8wRehYli()
        {
            DateTime expiry;
            return DateTime.TryParse(GetExpiryDate(), CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry) && expiry < DateTime.Now;
        }

        // the licence format is at least the given version
        public bool QjVwJDmrfi(double version)
        {
            double format;
            return double.TryParse(Data("Format"), NumberStyles.Float, CultureInfo.InvariantCulture, out format) && format >= version;
        }

        public bool ContainsDomain(string domain)
        {
            return lwtw4of5mA().Exists(d => string.Compare(d, domain, true) == 0);
        }

        // a licence for "*.domain" covers the hosts under domain
        public bool MatchesDomain(string host, string domain)
        {
            return ContainsDomain("*." + domain) && host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase);
        }

        public void AddDomain(string domain)
        {
            XmlNode domains = State("Domains");
            domains.AppendChild(document.CreateElement("Domain")).InnerText = domain;
        }

        public DateTime GetLastCheckDate() { return StateDate("LastCheck"); }
        public void SetLastCheckDate(DateTime value) { State("LastCheck").InnerText = value.ToString(DateFormat, CultureInfo.InvariantCulture); }
        public DateTime GetLastRequestDate() { return StateDate("LastRequest"); }
        public void SetLastRequestDate(DateTime value) { State("LastRequest").InnerText = value.ToString(DateFormat, CultureInfo.InvariantCulture); }
        public void SetPeriod(string value) { State("Period").InnerText = value; }
        public void SetMessage(string value) { State("Message").InnerText = value; }
        public void SetUrl(string value) { State("Url").InnerText = value; }
        public void SetIssueTime(string value) { State("IssueTime").InnerText = value; }

        public void Save(string path)
        {
            document.Save(path);
        }

        // what the vendor's licence page is told about this licence
        public string GetSummary()
        {
            string summary = Data("Id") + "|" + GetIdentifier() + "|" + GetMajorVersion() + "." + GetMinorVersion() + "|" + GetExpiryDate();
            return EncodeForUrl(Convert.ToBase64String(Encoding.UTF8.GetBytes(summary)));
        }

        public string EncodeForUrl(string text)
        {
            return HttpUtility.UrlEncode(text);
        }

        // the messages of the online check are AES-encrypted with a key both sides derive from the licence
        public string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = CipherKey();
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public bool TryDecrypt(string cipherText, out string text)
        {
            text = null;
            try
            {
                byte[] data = Convert.FromBase64String(cipherText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = CipherKey();
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        text = Encoding.UTF8.GetString(plain);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
