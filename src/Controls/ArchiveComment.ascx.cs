using System;
using System.Data;
using System.Web.UI.WebControls;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager.Controls
{
    /// <summary>
    /// The comments under an article (Controls/ArchiveComment.ascx, added by ArchiveElement): the approved comments
    /// (all of them for those who may manage the article) and a form to add one, approved at once unless the category
    /// asks for approval (of every comment, or of anonymous ones).
    /// </summary>
    public class ArchiveComment : ContentManagerModuleBase
    {
        protected Repeater rptComments;
        protected Panel pnlAddComment;
        protected TextBox txtAuthor;
        protected TextBox txtComment;
        protected Button btnAddComment;
        protected Label lblMessage;

        public ArchiveInfo Archive { get; set; }
        public CategoryInfo Category { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            btnAddComment.Click += OnAddCommentClick;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            txtAuthor.Visible = UserId == -1;
            pnlAddComment.Visible = UserId != -1 || Category.AllowAnonymous;
            var comments = new DataTable();
            using (IDataReader reader = DataProvider.Instance().ListComments(Archive.ArcId, CategoryAccess.CanManageArchive(UserId, Archive, PortalId)))
                comments.Load(reader);
            rptComments.DataSource = comments;
            rptComments.DataBind();
        }

        private void OnAddCommentClick(object sender, EventArgs e)
        {
            var security = new PortalSecurity();
            string text = security.InputFilter(txtComment.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
            if (text.Length == 0 || !pnlAddComment.Visible)
                return;
            bool anonymous = UserId == -1;
            string author = anonymous ? security.InputFilter(txtAuthor.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting) : UserInfo.DisplayName;
            bool approved = !Category.MustApproveComments && !(anonymous && Category.MustApproveAnonymous);
            DataProvider.Instance().AddComment(Archive.ArcId, anonymous ? -1 : UserId, Archive.Title, text, author, approved, "", "", DateTime.Now);
            if (approved)
                Response.Redirect(Request.RawUrl, true);
            lblMessage.Text = Localization.GetString("CommentAwaitsApproval", LocalResourceFile);
            txtComment.Text = "";
        }
    }
}
