using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Entities.Host;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Framework.JavaScriptLibraries;
using GalvaRio.ContentManager.Components.Categories;
using GalvaRio.ContentManager.Components.Controller;
using DotNetNuke.Common.Utilities;
using Telerik.Web.UI;

namespace GalvaRio.ContentManager
{
    public partial class ViewCategories : ContentManagerModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        #region private functions

        private void LocalizeLabels()
        {
            cmdExpandTree.Text = base.LocalizeString("cmdExpandTree");
            lblHidden.Text = base.LocalizeString("lblHidden");
            lblSecure.Text = base.LocalizeString("lblSecure");
            lblEveryone.Text = base.LocalizeString("lblEveryone");
            lblRegistered.Text = base.LocalizeString("lblRegistered");
            lblAdminOnly.Text = base.LocalizeString("lblAdminOnly");
            lblDeletedFiles.Text = base.LocalizeString("lblDeletedFiles");
            lblBin.Text = base.LocalizeString("lblBin");

        }

        #endregion

        #region private functions

        private void SetNodeState(ref RadTreeNode e, CategoryInfo o)
        {
            bool bState1 = true;
            bool bState2 = true;
            bool bAllowEdit = true;
            bool bState4 = false;
            bool bVisible = true;
            bool bHidden = true;
            bool bState7 = true;
            bool bState8 = true;
            bool bState9 = false;
            bool bState10 = true;

            AttributeCollection attributes = ((WebControl)e).Attributes;

            if (attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1473842527))] != null && Boolean.Parse(attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1234910193))]))
            {
                bState1 = false;
                bState2 = true;
                bAllowEdit = false;
                bState4 = false;
                bVisible = false;
                bHidden = false;
                bState7 = false;
                bState8 = false;
                bState9 = false;
                bState10 = false;
            }
            else if (attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1733916898))] != null && Boolean.Parse(attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1530112920))]))
            {
                bState1 = false;
                bState2 = false;
                bAllowEdit = false;
                bState4 = false;
                bVisible = false;
                bHidden = false;
                bState7 = false;
                bState8 = false;
                bState9 = false;
                bState10 = false;
            }
            else if (attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 335118261))] != null && Boolean.Parse(attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1561576981))]))
            {
                bState1 = false;
                bState2 = true;
                bAllowEdit = false;
                bState4 = true;
                bVisible = false;
                bHidden = false;
                bState7 = false;
                bState8 = false;
                bState9 = true;
                bState10 = false;
            }
            else if (attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1486110321))] != null && Boolean.Parse(attributes[string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 934809652))]))
            {
                bState1 = false;
                bState2 = true;
                bAllowEdit = false;
                bState4 = true;
                bVisible = false;
                bHidden = false;
                bState7 = false;
                bState8 = false;
                bState9 = false;
                bState10 = false;
            }
            else if (o == null)
            {
                bState1 = false;
                bState2 = false;
                bAllowEdit = false;
                bState4 = false;
                bVisible = false;
                bHidden = false;
                bState7 = false;
                bState8 = false;
                bState9 = false;
                bState10 = false;
            }
            else if (o.IsVisible)
            {
                bHidden = false;
            }
            else
            {
                bVisible = false;
            }

            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 757711646)), bState1.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1083890006)), bState2.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 911505804)), bAllowEdit.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1674369775)), bState4.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 889664496)), bVisible.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1464035833)), bHidden.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1570631788)), bState7.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 708175473)), bState8.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 202599049)), bState9.ToString());
            attributes.Add(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1732925404)), bState10.ToString());
            e.AllowEdit = bAllowEdit;
        }

        #endregion
    }
}
