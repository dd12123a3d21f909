using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    public class HostTests
    {
        [Fact]
        public void DefaultPageLoadsTheModuleOfTheTab()
        {
            var page = new Browser().Get("/Default.aspx?tabid=2");
            Assert.Equal(200, page.Status);
            Assert.Contains("id=\"ctr2\"", page.Text);
            Assert.True(new Browser().SignIn("admin", "dnnadmin").SignedIn);
            // the content view sends a visitor without edit rights to DNN's access-denied page
            Assert.Contains("Access Denied.", new Browser().Get("/Default.aspx").Text);
        }

        [Fact]
        public void AControlTheUserMayNotOpenShowsAccessDeniedAndSendsAVisitorToSignIn()
        {
            const string categories = "/Default.aspx?tabid=1&mid=1&ctl=Categories";
            Assert.Contains("Access Denied.", new Browser().SignIn("user", "dnnuser").Get(categories).Text);
            Assert.Contains("txtPassword", new Browser().Get(categories).Text);
        }
    }
}
