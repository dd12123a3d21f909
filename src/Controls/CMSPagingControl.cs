using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.UI.WebControls;

namespace GalvaRio.ContentManager.Controls
{
    /// <summary>
    /// The content manager's pager: DNN's PagingControl whose page links carry the module's "page" parameter,
    /// or the pages' own SEO urls (PageUrls) when UseModalString is on; ShowDisplayStatus shows "Page x of y".
    /// </summary>
    public class CMSPagingControl : PagingControl
    {
        public bool ShowDisplayStatus { get; set; } = true;
        public bool UseModalString { get; set; }
        public string[] PageUrls { get; set; }

        private string PageLink(int page)
        {
            if (UseModalString && PageUrls != null && page <= PageUrls.Length)
                return PageUrls[page - 1];
            if (Mode == PagingControlMode.PostBack)
                return Page.ClientScript.GetPostBackClientHyperlink(this, page.ToString());
            var parameters = (QuerystringParams ?? "").Split('&')
                .Where(p => p != "" && !p.StartsWith("page=", StringComparison.OrdinalIgnoreCase)).ToList();
            parameters.Add("page=" + page);
            return Globals.NavigateURL(TabID, "", parameters.ToArray());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int pages = PageSize <= 0 ? 1 : Math.Max(1, (TotalRecords + PageSize - 1) / PageSize);
            if (ShowDisplayStatus)
                writer.Write("<span class=\"NormalBold\">Page " + CurrentPage + " of " + pages + "</span> ");
            for (int page = 1; page <= pages; page++)
                writer.Write(page == CurrentPage ? "<span>" + page + "</span> " : "<a class=\"CommandButton\" href=\"" + HttpUtility.HtmlAttributeEncode(PageLink(page)) + "\">" + page + "</a> ");
        }
    }
}
