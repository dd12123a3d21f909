using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Xml;
using AliasResolution;
using ContentManagerUtilities;
using DnnHost;
using DotNetNuke.Entities.Modules;
using DotNetNuke.StandIn;
using GalvaRio.LicenceManager.Components.LicEntities;
using GalvaRio.LicenceManager.Licensing.Entities;
using HostCaching;
using ICSharpCode.SharpZipLib.Zip;
using Licensing;
using PayPal.PayPalAPIInterfaceService;
using Xunit;

// The licence tests put licence files where every gated screen looks for them: no other test may run meanwhile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>The licence screens, the gate, the online check and the vendor's licence request page, with
    /// the licence check in force: no licence file verifies (the vendor's key is not in the project).</summary>
    public class LicenceTests
    {
        const string ManagePage = "/Default.aspx?tabid=1&mid=1&ctl=Licence";
        const string SharedResources = "~/DesktopModules/ContentManager/App_LocalResources/SharedResources.resx";
        internal const string NoLicence = "No licence is installed for the Content Manager: upload the licence file on the Licence page.";
        const string InvalidLicence = "The licence file is not valid: it could not be verified.";
        const string MadeUpLicence = "<Licence><Data><Id>made-up</Id><Identifier>ContentManager</Identifier><Email>ann@example.com</Email>"
            + "<Major>9</Major><Domains><Domain>localhost</Domain></Domains></Data><Signature>QUJD</Signature></Licence>";

        // site/ seen from the test or from inside the site's domain
        static string Root { get { return HostingEnvironment.IsHosted ? HostingEnvironment.ApplicationPhysicalPath : Site.Root; } }
        static string LicenceFolder { get { return Path.Combine(Root, "DesktopModules", "ContentManager", "Licences"); } }

        static void WithoutLicenceFiles(Action action)
        {
            try { action(); }
            finally { if (Directory.Exists(LicenceFolder)) Directory.Delete(LicenceFolder, true); }
        }

        [Fact]
        public void LicenceScreenShowsEachPortalAliasUnlicensedWithTheRecommendedLicenceAndItsPurchaseLinks()
        {
            var page = new Browser().SignIn("admin", "dnnadmin").Get(ManagePage).Text;
            Assert.Contains(">No licence file is installed. Upload the licence file you received.</span>", page);
            Assert.Matches("http://localhost</span>: <span[^>]*>LicenseFile Error: </span>", page);
            // 127.0.0.1:8080 is not among the aliases web.config's friendly-url provider chose
            Assert.Matches("http://127.0.0.1:8080</span>: <span[^>]*>NotSelected</span>", page);
            // two aliases: the three-aliases licence is recommended, each licence links to the vendor's page for these aliases
            Assert.Matches("recommended.png\" />\\s*<span[^>]*>Three Aliases Licence</span>", page);
            Assert.Contains("href=\"http://www.21fys.com/Products?dns=localhost+127.0.0.1:8080&amp;lt=3&amp;level=3#details\"", page);
            Assert.Contains("href=\"http://www.21fys.com/Products?dns=localhost&amp;lt=1&amp;level=1#warnings\"", page);
            // the host licence links to the vendor's page for this install (its GUID) and its host portal's alias
            Assert.Matches("href=\"http://www.21fys.com/Products\\?hg=[0-9a-f-]{36}&amp;lt=Host&amp;dn=[^\"]+#[0-9a-f-]{36}-details\"", page);
        }

        [Fact]
        public void LicenceManagerTabShowsTheInstallsStatusAndEachPortalAliasAndRefusesAMadeUpLicence()
        {
            string tab = "/Default.aspx?tabid=" + (int)Site.Run(typeof(LicenceTests), nameof(TabOf), "Licence Manager");
            WithoutLicenceFiles(() =>
            {
                var browser = new Browser().SignIn("admin", "dnnadmin");
                var page = browser.Get(tab).Text;
                Assert.Contains(">No licence file is installed. Upload the licence file you received.</span>", page);
                Assert.Matches("licensed.png\" /> <span[^>]*>http://localhost</span>: <span[^>]*>LicenseFile Error: </span>", page);
                Assert.Matches("unlicensed.png\" /> <span[^>]*>http://127.0.0.1:8080</span>: <span[^>]*>NotSelected</span>", page);

                Directory.CreateDirectory(LicenceFolder);
                File.WriteAllText(Path.Combine(LicenceFolder, "ContentManager.xml"), MadeUpLicence);
                page = browser.Get(tab).Text;
                Assert.Contains(">http://localhost - License key format is invalid.</span>", page);
                Assert.Contains(">http://127.0.0.1:8080 - License key format is invalid.</span>", page);
            });
        }

        [Fact]
        public void UploadScreenCallsTheAliasWebConfigChoseChosen()
        {
            WithoutLicenceFiles(() =>
            {
                Directory.CreateDirectory(LicenceFolder);
                File.WriteAllText(Path.Combine(LicenceFolder, "ContentManager.xml"), MadeUpLicence);
                var page = new Browser().SignIn("admin", "dnnadmin").Get("/Default.aspx?tabid=1&mid=1&ctl=Upload").Text;
                Assert.Contains(">Licnece Number: localhost<br />LicenseFile Error: License key format is invalid.<br /></span>", page);
                Assert.Contains(">Licnece Number: 127.0.0.1:8080<br />Not a chosen portal alias</span>", page);
            });
        }

        // From the Licence Manager tab's "Upload a licence" link
        [Fact]
        public void UploadedTxtLicenceIsStoredAsTheLicenceFileAndReadOnTheNextRequest()
        {
            string tab = "/Default.aspx?tabid=" + (int)Site.Run(typeof(LicenceTests), nameof(TabOf), "Licence Manager");
            WithoutLicenceFiles(() =>
            {
                var browser = new Browser().SignIn("admin", "dnnadmin");
                string upload = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(browser.Get(tab).Text, "id=\"[^\"]*EditLink\" href=\"([^\"]*)\"").Groups[1].Value);
                Assert.Contains("ctl=Upload", upload);
                browser.Get(upload);
                var page = browser.Upload("btnUpload", null, new Dictionary<string, KeyValuePair<string, byte[]>>
                    { { "uplLicenseFile", new KeyValuePair<string, byte[]>("licence.txt", Encoding.UTF8.GetBytes(MadeUpLicence)) } }, "text/plain").Text;
                Assert.Equal(MadeUpLicence, File.ReadAllText(Path.Combine(LicenceFolder, "ContentManager.xml")));
                // back on the licence screen, which read the new file and refused it
                Assert.Matches("http://localhost</span>: <span[^>]*>License key format is invalid.</span>", page);
            });
        }

        [Fact]
        public void UploadedXmlLicenceIsUnzippedIntoTheLicenceFileAndAWrongContentTypeIsRefused()
        {
            WithoutLicenceFiles(() =>
            {
                var zip = new MemoryStream();
                using (var archive = new ZipOutputStream(zip) { IsStreamOwner = false })
                {
                    archive.PutNextEntry(new ZipEntry("ContentManager.lic"));
                    var bytes = Encoding.UTF8.GetBytes(MadeUpLicence);
                    archive.Write(bytes, 0, bytes.Length);
                }
                var browser = new Browser().SignIn("admin", "dnnadmin");
                browser.Get("/Default.aspx?tabid=1&mid=1&ctl=Upload");
                browser.Upload("btnUpload", null, new Dictionary<string, KeyValuePair<string, byte[]>>
                    { { "uplLicenseFile", new KeyValuePair<string, byte[]>("licence.xml", zip.ToArray()) } }, "text/xml");
                Assert.Equal(MadeUpLicence, File.ReadAllText(Path.Combine(LicenceFolder, "ContentManager.xml")));

                browser.Get("/Default.aspx?tabid=1&mid=1&ctl=Upload");
                var page = browser.Upload("btnUpload", null, new Dictionary<string, KeyValuePair<string, byte[]>>
                    { { "uplLicenseFile", new KeyValuePair<string, byte[]>("licence.txt", Encoding.UTF8.GetBytes("another licence")) } }).Text;
                Assert.Contains("Please ensure you upload '.txt' files with the content type of 'text/plain'", page);
                Assert.Equal(MadeUpLicence, File.ReadAllText(Path.Combine(LicenceFolder, "ContentManager.xml")));
            });
        }

        [Fact]
        public void GateRefusesWithItsMessageWithoutALicenceFileAndWithAMadeUpOne()
        {
            WithoutLicenceFiles(() => Site.Run(typeof(LicenceTests), nameof(GateRefuses)));
        }

        static void GateRefuses()
        {
            Assert.Equal(new[] { NoLicence, NoLicence }, GatedPage.Refusals());
            Directory.CreateDirectory(LicenceFolder);
            File.WriteAllText(Path.Combine(LicenceFolder, "ContentManager.xml"), MadeUpLicence);
            Assert.Equal(new[] { InvalidLicence, InvalidLicence }, GatedPage.Refusals());
        }

        /// <summary>A page holding the licence screen's control, which asks the gate as the gated controls do:
        /// through RequestGate.ValidateModuleSettings and through the module base's ValidateArchiveUrl.</summary>
        class GatedPage : Page
        {
            string[] _messages = { "", "" };
            bool _allowed;

            public static string[] Refusals()
            {
                var page = new GatedPage();
                page.ProcessRequest(InSite.Context(1, "admin"));
                Assert.False(page._allowed);
                return page._messages;
            }

            protected override void OnLoad(EventArgs e)
            {
                var module = (ContentManagerModuleBase)LoadControl("~/DesktopModules/ContentManager/LicenceManage.ascx");
                module.ModuleConfiguration = ModuleController.Instance.GetModule(1, 1);
                module.Page = this;
                string functionLevel = "";
                _allowed = RequestGate.ValidateModuleSettings(ref _messages[0], module, SharedResources)
                    | module.ValidateArchiveUrl(Request.Url, ref functionLevel, ref _messages[1]);
            }
        }

        /// <summary>A decoded licence as the gate holds it once the file's signature verified: an object in
        /// memory only (no file, no key), for the rules that run behind the verification.</summary>
        static HostCacheEntry Decoded(string data, string path = null)
        {
            var entry = (HostCacheEntry)FormatterServices.GetUninitializedObject(typeof(HostCacheEntry));
            var document = new XmlDocument();
            document.LoadXml("<Licence><Data>" + data + "</Data></Licence>");
            typeof(HostCacheEntry).GetField("document", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, document);
            typeof(HostCacheEntry).GetField("filePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, path);
            return entry;
        }

        static object Gate(string method, params object[] arguments)
        {
            return typeof(RequestGate).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
        }

        [Fact]
        public void BehindTheVerificationTheLicenceCoversItsDomainsAndTheirSubdomainsUntilUnconfirmedForFiveDays()
        {
            Site.Run(typeof(LicenceTests), nameof(DomainRules));
        }

        static void DomainRules()
        {
            InSite.Context();
            var confirmed = Decoded("<Customer>GalvaRio</Customer><Email>ann@example.com</Email><Domains><Domain>localhost</Domain><Domain>example.com</Domain></Domains>");
            confirmed.SetLastCheckDate(DateTime.Now.Date);
            confirmed.SetLastRequestDate(DateTime.Now.Date);
            Assert.Equal(RequestGate.ResolutionState.None, Gate("CheckDomain", new Uri("http://localhost/"), confirmed));
            Assert.Equal(RequestGate.ResolutionState.None, Gate("CheckDomain", new Uri("http://www.example.com/"), confirmed));
            Assert.Equal(RequestGate.ResolutionState.Pending, Gate("CheckDomain", new Uri("http://www.example.org/"), confirmed));
            // a licence without a contact is not bound to domains
            Assert.Equal(RequestGate.ResolutionState.None, Gate("CheckDomain", new Uri("http://www.example.org/"), Decoded("<Email></Email>")));

            var unconfirmed = Decoded("<Customer>GalvaRio</Customer><Email>ann@example.com</Email><Domains><Domain>localhost</Domain></Domains>");
            unconfirmed.SetLastCheckDate(DateTime.Now.Date.AddDays(-6));
            Assert.Equal(RequestGate.ResolutionState.Cached, Gate("CheckDomain", new Uri("http://localhost/"), unconfirmed));
        }

        [Fact]
        public void OnlineCheckGoesToTheLicenceServerTheSettingNamesWhichRefusesIt()
        {
            Site.Run(typeof(LicenceTests), nameof(OnlineCheck));
        }

        static void OnlineCheck()
        {
            InSite.Context();
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string server = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var listener = LicenceServer.StandIn.Start(server);
            var settings = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false, null);
            string configured = settings["LicenceServer"];
            string file = Path.GetTempFileName();
            File.Delete(file);
            try
            {
                settings["LicenceServer"] = server;
                string refused;
                while (LicenceServer.StandIn.Refused.TryDequeue(out refused)) { }
                var licence = Decoded("<Id>L1</Id><ProductKey>K</ProductKey><Customer>GalvaRio</Customer><Email>ann@example.com</Email><BaseUrl>http://www.vendor-site.example</BaseUrl>"
                    + "<Domains><Domain>www.customer.example</Domain></Domains>", file);
                licence.SetLastCheckDate(DateTime.Now.Date.AddDays(-1));

                Assert.Equal(RequestGate.ResolutionState.None, Gate("CheckDomain", new Uri("http://www.customer.example/"), licence));

                // the check is posted encrypted to the licence server, which answers "false"
                for (int wait = 0; wait < 100 && LicenceServer.StandIn.Refused.IsEmpty; wait++) Thread.Sleep(100);
                Assert.True(LicenceServer.StandIn.Refused.TryDequeue(out refused));
                Assert.StartsWith("POST /GetLicenseHandler.aspx Request: ", refused);
                string check;
                Assert.True(licence.TryDecrypt(HttpUtility.UrlDecode(refused.Substring("POST /GetLicenseHandler.aspx Request: ".Length)), out check));
                Assert.Equal("http://www.vendor-site.example/GetLicenseHandler.aspx/BeginGetLicenseRequestChecking/?server=www.customer.example&issue="
                    + DateTime.Now.Date.ToString("yyyy/MM/dd"), check);
                // refused: the licence is not confirmed and not rewritten
                Assert.Equal(DateTime.Now.Date.AddDays(-1), licence.GetLastCheckDate());
                Assert.False(File.Exists(file));
            }
            finally
            {
                settings["LicenceServer"] = configured;
                listener.Stop();
            }
        }

        static int TabOf(string definition)
        {
            return Store.Modules.First(m => m.ModuleDefinition != null && m.ModuleDefinition.FriendlyName == definition).TabID;
        }

        // the licence record of an order (the page's customers are anonymous), as its fields
        static Dictionary<string, string> LicenceOf(string company)
        {
            var l = new LicenceGateway().FindLicencesByUserId("-1").Last(r => r.ActivationCode == company);
            return new Dictionary<string, string>
            {
                { "Id", l.ProductName }, { "Type", l.CustomerName }, { "Modules", l.Status }, { "Expiry", l.PurchaseDate.ToString("yyyy-MM-dd") },
                { "Trial", l.IsTrial.ToString() }, { "Xml", l.LicenceKey }, { "Token", l.Remarks }, { "Paid", l.IsActive.ToString() }
            };
        }

        static Dictionary<string, string> Licence(string company)
        {
            return (Dictionary<string, string>)Site.Run(typeof(LicenceTests), nameof(LicenceOf), company);
        }

        static Browser Order(int tab, string company)
        {
            var browser = new Browser();
            browser.Get("/Default.aspx?tabid=" + tab);
            browser.Submit("GenerateButton", new Dictionary<string, string>
            {
                { "CompanyTextBox", company }, { "EmailTextBox", "ann@example.com" }, { "LicenceTypeList", "2" },
                { "ModuleListInput", "AAA-BBB-CCCC-DDD-EEE;FFF-GGG-HHHH-III-JJJ" }
            });
            return browser;
        }

        static HostResponse BackFromPayPal(int tab, string token)
        {
            var request = new HostRequest { Path = "/Default.aspx", Query = "tabid=" + tab + "&token=" + token + "&PayerID=BUYER1" };
            request.Headers["Host"] = "localhost";
            request.Headers["Referer"] = "https://www.paypal.com/checkoutnow?token=" + token;
            return Site.Host.Process(request);
        }

        [Fact]
        public void LicenceOrderOfTwoModulesIsStoredUnsignedAndItsPaymentStaysNotCompleted()
        {
            int tab = (int)Site.Run(typeof(LicenceTests), nameof(TabOf), "Licence Request");
            string company = "Order " + Guid.NewGuid().ToString("N");
            var browser = Order(tab, company);
            Assert.Matches("name=\"[^\"]*ModuleContent\\$GenerateButton\"[^>]*disabled", browser.Html);
            var licence = Licence(company);
            Assert.Equal("Double", licence["Type"]);
            Assert.Equal("AAA-BBB-CCCC-DDD-EEE;FFF-GGG-HHHH-III-JJJ", licence["Modules"]);
            Assert.Equal(DateTime.Now.Date.AddDays(10).ToString("yyyy-MM-dd"), licence["Expiry"]);
            Assert.Equal("True", licence["Trial"]);
            Assert.Contains("<Module code=\"FFF-GGG-HHHH-III-JJJ\" />", licence["Xml"]);
            Assert.DoesNotContain("Signature", licence["Xml"]);

            browser.Submit("PayPalButton");
            string token = Licence(company)["Token"];
            Assert.StartsWith("EC-", token);

            var back = BackFromPayPal(tab, token);
            Assert.DoesNotContain(".lic", back.Text);
            Assert.Equal("False", Licence(company)["Paid"]);
            Assert.False(Directory.Exists(Path.Combine(Site.Root, "Portals", "0", "Licences", "ContentManager", licence["Id"])));
        }

        [Fact]
        public void LicenceOrderWithoutCompanyIsRefusedWithItsMessage()
        {
            int tab = (int)Site.Run(typeof(LicenceTests), nameof(TabOf), "Licence Request");
            var browser = Order(tab, "");
            Assert.Contains("Please enter your company.", browser.Html);
            Assert.DoesNotMatch("name=\"[^\"]*ModuleContent\\$GenerateButton\"[^>]*disabled", browser.Html);
        }

        /// <summary>The buyer has paid the checkout of this token: set on the stand-in's private checkout store,
        /// which offers no way of its own to pay.</summary>
        static void Pay(string token)
        {
            var checkout = ((System.Collections.IDictionary)typeof(PayPalAPIInterfaceServiceService).GetField("Checkouts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[token];
            checkout.GetType().GetField("PayerID").SetValue(checkout, "BUYER1");
        }

        static RequestGate.ResolutionState ClientState()
        {
            InSite.Context();
            string production, serviceUrl, details;
            var client = new LicenseClient("", "ContentManager", "Content Manager", new Uri("http://localhost/"), Path.Combine(Root, "DesktopModules", "ContentManager"), "");
            return RequestGate.ResolveContentState(client, out production, out serviceUrl, out details);
        }

        [Fact]
        public void PaidLicenceIsWrittenForDownloadAndTheLicenceClientRefusesIt()
        {
            int tab = (int)Site.Run(typeof(LicenceTests), nameof(TabOf), "Licence Request");
            string company = "Paid " + Guid.NewGuid().ToString("N");
            Order(tab, company).Submit("PayPalButton");
            var licence = Licence(company);
            Site.Run(typeof(LicenceTests), nameof(Pay), licence["Token"]);

            var back = BackFromPayPal(tab, licence["Token"]).Text;
            Assert.Contains("/Portals/0/Licences/ContentManager/" + licence["Id"] + "/ContentManager.lic\"", back);
            Assert.Equal("True", Licence(company)["Paid"]);
            string written = Path.Combine(Site.Root, "Portals", "0", "Licences", "ContentManager", licence["Id"], "ContentManager.lic");
            WithoutLicenceFiles(() =>
            {
                Directory.CreateDirectory(LicenceFolder);
                File.Copy(written, Path.Combine(LicenceFolder, "ContentManager.lic"));
                Assert.Equal(RequestGate.ResolutionState.Failed, Site.Run(typeof(LicenceTests), nameof(ClientState)));
            });
        }

        [Fact]
        public void FriendlyUrlSettingsReadTheChosenPortalAliasesFromWebConfig()
        {
            Site.Run(typeof(LicenceTests), nameof(ChosenAliases));
        }

        static void ChosenAliases()
        {
            InSite.Context();
            var install = AliasResolver.GetSettings(false, true, -1);
            Assert.True(install.GetChosenPortalAliases().Contains(0, "localhost"));
            Assert.False(install.GetChosenPortalAliases().Contains(0, "127.0.0.1:8080"));
            Assert.Equal("none", install.SettingsOwner);
            Assert.Equal("0", AliasResolver.GetSettings(false, true, 0).SettingsOwner);
            install.ParameterHandlingValue = Infomation.Entities.ParameterHandlingTypes.FirstParameterLast;
            Assert.Equal(Infomation.Entities.ParameterHandlingTypes.FirstParameterLast, install.ParameterHandlingValue);
        }

        [Fact]
        public void LicenceManagerFriendlyUrlSettingsReadTheirProviderAndKeepItUnderAPortalsOwnAttributes()
        {
            Site.Run(typeof(LicenceTests), nameof(LicenceManagerFriendlyUrlSettings));
        }

        static void LicenceManagerFriendlyUrlSettings()
        {
            InSite.Context();
            var configuration = DotNetNuke.Framework.Providers.ProviderConfiguration.GetProviderConfiguration("friendlyUrl");
            var install = new LICFriendlyUrlSettings((DotNetNuke.Framework.Providers.Provider)configuration.Providers[LICFriendlyUrlSettings.UrlMasterFriendlyUrl], false);
            // the culture-neutral chosen alias serves every culture of its portal, and no other portal
            Assert.Equal("localhost", install.ChosenPortalAliases.GetByPortalIdAndSettings(0, "en-US", install).HttpAlias);
            Assert.Null(install.ChosenPortalAliases.GetByPortalIdAndSettings(1, "en-US", install));
            // a portal's own attributes override the install's settings, the others (the chosen aliases too) are copied
            var portal = new LICFriendlyUrlSettings(install, new NameValueCollection { { "portalId", "0" }, { "includePageName", "false" } });
            Assert.True(install.IncludePageName);
            Assert.False(portal.IncludePageName);
            Assert.Equal("0", portal.SettingsOwner);
            Assert.True(portal.ChosenPortalAliases.ContainsAlias(0, "localhost"));
        }

        [Fact]
        public void LicenceServiceRouteIsRegisteredAtStart()
        {
            var routed = new Browser().Get("/DesktopModules/LicenceManager/API/Licence/Status");
            Assert.Equal(404, routed.Status);
            Assert.Equal("No service Licence/Status in GalvaRio.LicenceManager.LicenceServices.", routed.Text);
            Assert.DoesNotContain("No service", new Browser().Get("/DesktopModules/Other/API/Licence/Status").Text);
        }
    }
}
