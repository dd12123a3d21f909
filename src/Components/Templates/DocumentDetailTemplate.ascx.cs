/*
 * Renders the detail of a document-type archive together with its list of download links. The host
 * sets Archive and may call the internal setters before the load stage. OnInit registers the page
 * resources, localizes the edit link and hooks the repeater's item handler. On the first request
 * with an archive, OnLoad reads a per-row count from the hidden field and renders page 1 through
 * ProcessCustomFields. It then replaces the local-document token with the file path, builds
 * AddClickPath and binds the download links. Binding runs the item handler for each row, which
 * shares intItemIndex and intPerPage with OnLoad.
 */
using DotNetNuke;
using System;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Web.Client.ClientResourceManagement;
using DotNetNuke.Services.Localization;
using ContentManager.TabModules;
using DownloadLinkTokens;

namespace GalvaRio.ContentManager.Components.Templates
{
    public class DocumentDetailTemplate : ContentManagerModuleBase
    {
        #region Private Variables
            
            /// <summary>
            /// This is used as a Regex pattern, and the braces match literally because they do not
            /// form a quantifier.
            /// </summary>
            private const string LocalDocumentSource = "{LocalDocumentSource}";

            private TabModuleSettings CurrentState;
            private int intColumnCount = 1;
            /// <summary>
            /// Divisor in the item handler; a hidden-field value of 0 would make the modulo throw
            /// DivideByZeroException.
            /// </summary>
            private int intPerPage = 1;
            /// <summary>
            /// Counts bound data rows, so in the handler it is 1 for the first row.
            /// </summary>
            private int intItemIndex;

        #endregion

        #region Controls

            protected HiddenField hidCol;
            protected Repeater repMirrorServerList;
            protected HyperLink lnkEditArchive;
            protected Literal ArchiveDetail;

        #endregion

        #region Private Properties

            private string LocalResourcesPath => String.Format("{0}{1}{2}", ControlPath, Localization.LocalResourceDirectory, "/");

        #endregion

        #region Internal Methods

            internal string GetSharedResourceFilePath() => ControlPath + Localization.LocalResourceDirectory + "/" +
                                                            Localization.LocalSharedResourceFile;

            internal void SetDisplayTemplate(TabModuleSettings settings)
            {
                CurrentState = settings;
            }

            internal void SetColumnCount(int columnCount)
            {
                intColumnCount = columnCount;
            }

        #endregion

        #region Public Properties

            public ArchiveInfo Archive { set; private get; }

            /// <summary>
            /// Empty until OnLoad builds the click-path URL on the first request.
            /// </summary>
            public string AddClickPath = "";

        #endregion

        #region Event Handlers

            /// <summary>
            /// Page_Init runs when the control is initialized
            /// </summary>
            protected override void OnInit(EventArgs e)
            {
                base.OnInit (e);
                ClientResourceManager.RegisterStyleSheet(Page, ControlPath + "GalvarioCM.css");
                ClientResourceManager.RegisterScript(Page,ControlPath+"Script/Common.js");
                lnkEditArchive.Text = Localization.GetString("hypEdit", LocalResourcesPath);
                // Attached in OnInit so the handler is already in place when OnLoad calls
                // DataBind.
                repMirrorServerList.ItemDataBound += repMirrorServerList_ItemDataBound;
            }

            void repMirrorServerList_ItemDataBound(object e, RepeaterItemEventArgs o)
            {
                // Header, footer and separator rows are skipped and do not advance the counter.
                if (o.Item.ItemType == ListItemType.Item || o.Item.ItemType == ListItemType.AlternatingItem)
                {
                    intItemIndex++;
                    // Each row's DataItem must be a DownloadLinkInfo, or the cast throws
                    // InvalidCastException.
                    DownloadLinkTokenReplacer handler = new DownloadLinkTokenReplacer((DownloadLinkInfo)o.Item.DataItem);
                    Literal link = ((Literal)o.Item.FindControl("LinkURLText"));
                    // Tokens in the row's link text are expanded from that row's own download-link
                    // data.
                    link.Text = handler.ProcessText(link.Text);
                    // With intPerPage 3, rows 3, 6 and 9 get a comma in litDObjectName.
                    if (intItemIndex % intPerPage == 0)
                    {
                        Literal commaText = ((Literal)o.Item.FindControl("litDObjectName"));
                        commaText.Text = ",";
                    }
                }
            }

            /// <summary>
            /// Page_Load runs when the control is loaded
            /// </summary>
            protected override void OnLoad(EventArgs e)
            {

                base.OnLoad (e);
                if (IsPostBack == false)
                {
                    // Nothing is rendered without an archive, and the edit link keeps its markup
                    // defaults.
                    if (Archive == null)
                    {
                        return;
                    }

                    
                    // get column count from the hidden field
                    intPerPage = Convert.ToInt32(CategoryAccess.ExtractBetween(hidCol.Value, "r2F", "/"));

                    //display archive detail in page 1
                    ArchiveDetail.Text = ProcessCustomFields(ArchiveDetail.Text, Archive, CurrentState, 1);
                    
                    //get the document infomation
                    var objTypeDocInfo = TypeDocumentController.GetTypeDocumentByArchiveId(Archive.ArcId, PortalId);
                    // The token becomes the portal home directory plus the file name:
                    // "/Portals/0/" and "a.pdf" give "/Portals/0/a.pdf". IgnoreCase lets any
                    // casing of the token match.
                    if (objTypeDocInfo != null)
                    {
                        //convert local document
                        ArchiveDetail.Text = Regex.Replace(ArchiveDetail.Text, LocalDocumentSource, PortalSettings.HomeDirectory + objTypeDocInfo.FileName,RegexOptions.Multiline|RegexOptions.IgnoreCase);    
                    }
                    else
                    {
                        // Without a document record the token is removed, so no placeholder text
                        // shows on the page.
                        ArchiveDetail.Text = Regex.Replace(ArchiveDetail.Text, LocalDocumentSource, "");    
                    }

                    //clickpath
                    AddClickPath = DotNetNuke.Common.Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", 
                                new String[3] { GUtil.ArchiveId + "=" + Archive.ArcId, "CategoryId=" + Archive.CategoryId, GUtil.ResourceId + "=" + GUtil.TypeDocument });
                    
                    //fill download links
                    var dataSource = TypeDocumentController.GetDownloadLinksByArchiveId(Archive.ArcId, Archive.CultureCode, PortalId);
                    repMirrorServerList.DataSource = dataSource;
                    // DataBind raises ItemDataBound once per row, so intPerPage must already be
                    // read from the hidden field, as it is above.
                    repMirrorServerList.DataBind();

                    // This uses the same permission rule as the archive detail view.
                    if (CategoryAccess.CanManageArchive(UserId,Archive,PortalId) == false)
                    {
                        lnkEditArchive.Visible = false;
                    }
                    else
                    {
                        lnkEditArchive.Visible = true;
                        lnkEditArchive.NavigateUrl = EditUrl("ArcId", Archive.ArcId.ToString(), "EditArchive", new[] { String.Format("CategoryId={0}", Archive.CategoryId) });
                    }
                }
            }

        #endregion
    }
}
