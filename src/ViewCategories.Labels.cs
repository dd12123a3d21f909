/*
 * Sets the localized text of the category view's tree controls and labels, and works out which
 * actions each category tree node offers. SetNodeState reads flags already stored as string
 * attributes on a RadTreeNode and writes ten action flags back onto the same node as
 * "True"/"False" strings. It also sets the node's AllowEdit.
 */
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

        /// <summary>
        /// Each control's text is looked up under a resource key equal to the control's own ID, so
        /// renaming a control means renaming its resource key too.
        /// </summary>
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

        /// <summary>
        /// Flags are chosen by the first matching case, in order: portal root, recycle, deleted,
        /// archive, missing category, then the category's visibility. A node that is both deleted
        /// and archived gets the deleted flags.
        /// </summary>
        private void SetNodeState(ref RadTreeNode e, CategoryInfo o)
        {
            // These defaults apply to a normal category. Every action is on except
            // removealllanguages and remove; the visibility branch below then turns off one of the
            // two view flags.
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

            AttributeCollection attributes = e.Attributes;

            // Boolean.Parse accepts only "true" or "false" in any case, so any other attribute
            // text throws a FormatException. The null check just skips attributes that are absent.
            if (attributes[string.Intern("isPortalRoot")] != null && Boolean.Parse(attributes[string.Intern("isPortalRoot")]))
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
            else if (attributes[string.Intern("IsInRecycle")] != null && Boolean.Parse(attributes[string.Intern("IsInRecycle")]))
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
            else if (attributes[string.Intern("deleted")] != null && Boolean.Parse(attributes[string.Intern("deleted")]))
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
            else if (attributes[string.Intern("archive")] != null && Boolean.Parse(attributes[string.Intern("archive")]))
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

            // The same flag that fills movetoarchive also sets AllowEdit on the node below.
            // Changing bAllowEdit affects both.
            attributes.Add(string.Intern("edit"), bState1.ToString());
            attributes.Add(string.Intern("showall"), bState2.ToString());
            attributes.Add(string.Intern("movetoarchive"), bAllowEdit.ToString());
            attributes.Add(string.Intern("removealllanguages"), bState4.ToString());
            attributes.Add(string.Intern("changeview"), bVisible.ToString());
            attributes.Add(string.Intern("toggleonmenu"), bHidden.ToString());
            attributes.Add(string.Intern("moveup"), bState7.ToString());
            attributes.Add(string.Intern("movedown"), bState8.ToString());
            attributes.Add(string.Intern("remove"), bState9.ToString());
            attributes.Add(string.Intern("moveonarchive"), bState10.ToString());
            e.AllowEdit = bAllowEdit;
        }

        #endregion
    }
}
