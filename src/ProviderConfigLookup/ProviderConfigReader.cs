using System.Web;
using System.Web.Configuration;
using System.Xml;
using DotNetNuke.Framework.Providers;
using Lookup;

namespace ProviderConfigLookup
{
    /// <summary>
    /// Reads the provider configuration for the module
    /// </summary>
    internal class ProviderConfigReader
    {
        /// <summary>
        /// ResolveProviderSource loads the provider configuration section and the node list of the selected provider
        /// </summary>
        public static void ResolveProviderSource(string providerType, bool useNamedProvider, out ProviderXmlSource source)
        {
            string strCacheArea = string.Concat(StringDecoder.rGmboZA89FE("glhoolooamfphlmplkdahlkaokbbclibfkpbmjgcdgnc", 1628694354), providerType);
            source = null;
            ProviderConfiguration objProviderConfiguration = (ProviderConfiguration)WebConfigurationManager.GetWebApplicationSection(strCacheArea);
            string Name = StringDecoder.rGmboZA89FE("ckpomhgpmjnpojeagjlaojcbakjbcfacghhcajochifdfgmdghdefikedibfbhiflhpf", 747040569);
            bool isExpectedDefault = objProviderConfiguration.DefaultProvider == StringDecoder.rGmboZA89FE("fggcpdncpfedbgldjfcebgjedgaffbhfjdofdffgkemgicdhjdkhiebigeiiedpiodgj", 808199676);
            if (!useNamedProvider)
            {
                Name = objProviderConfiguration.DefaultProvider;
            }
            Provider objProvider = (Provider)objProviderConfiguration.Providers[Name];
            XmlNodeList nodeList = LoadNodeList(strCacheArea, Name);
            if (nodeList != null)
            {
                source = new ProviderXmlSource(objProvider, nodeList, isExpectedDefault);
            }
        }

        /// <summary>
        /// LoadConfigNodes loads the node list of the module's own provider section
        /// </summary>
        internal static XmlNodeList LoadConfigNodes()
        {
            string sectionName = StringDecoder.rGmboZA89FE("eglamgcbogjbfgacjfhcfgocmffdagmddfdekekebbbffeifoepfceggldngbeehedlhjdcidejimbajgdhjncoj", 951520000);
            string providerName = StringDecoder.rGmboZA89FE("eiedofldohceaijeihafaihfciofedfgifmgchdhjgkhhebiifiihgpifggjdfnjnfek", 1715942427);
            return LoadNodeList(sectionName, providerName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        internal static XmlNodeList LoadNodeList(string sectionName, string providerName)
        {
            XmlNodeList nodeList = default(XmlNodeList);
            XmlDocument objDoc = new XmlDocument();
            objDoc.XmlResolver = null;
            // find File
            string strFile = HttpContext.Current.Request.PhysicalApplicationPath + StringDecoder.rGmboZA89FE("eadjpojjjoakclhkeooknofljomlondmonkmjnbn", 1765315213);
            if (System.IO.File.Exists(strFile))
            {
                System.IO.FileStream objFileStream = new System.IO.FileStream(strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                objDoc.Load(objFileStream);
                objFileStream.Close();
                objFileStream.Dispose();

                XmlNode sectionNode = objDoc.SelectSingleNode(StringDecoder.rGmboZA89FE("obcplbjpmeaaffhabfoagefbgembbedcmekcgebdcdidcepdedgehdneddefbpkf", 1763045871) + sectionName + StringDecoder.rGmboZA89FE("ljjpjnaainhacnoagnfbgmmboldcmlkcgmbdemid", 1800862060));
                if (sectionNode != null)
                {
                    XmlNode defaultNode = sectionNode.SelectSingleNode(StringDecoder.rGmboZA89FE("npnanpebkplbooccanjclpadlohdepodjofeolmefkdf", 1343753628) + providerName + StringDecoder.rGmboZA89FE("idkilgbj", 607881745));
                    if ((defaultNode != null))
                    {
                        nodeList = defaultNode.SelectNodes(StringDecoder.rGmboZA89FE("jjmifjdjfjkjejbkohikgipkkigldenlbiemnhlmnhcnmhjnggaoogho", 213158953));
                    }
                }
            }
            return nodeList;
        }
    }
}
