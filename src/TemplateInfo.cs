/*
 * Holds one template record (its ID, parent ID, module name, name, content and image) behind
 * internal get/set methods, and can be built either through its constructors or by reading a data
 * reader row through DotNetNuke's IHydratable contract. Fill and KeyID route every read and write
 * through those same methods, so the private fields are the only state. The constants give titles
 * and names for the archive view, special list and archive list templates.
 */
using System;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Tokens;
using System.Collections.Generic;
using Microsoft.SharePoint.Client;


namespace GalvaRio.ContentManager
{
    public class TemplateInfo : IHydratable
    {
        /// <summary>
        /// These are display titles, and each has a matching template-name constant below.
        /// </summary>
        internal const string ArchiveViewTitle = "Archive View";
        internal const string SpecialListTitle = "Special List";
        internal const string ArchiveListTitle = "Archive List";

        internal const string ArchiveViewTemplateName = "ArchiveViewTemplate";
        internal const string SpecialListTemplateName = "SpecialListTemplate";
        internal const string ArchiveListTemplateName = "ArchiveListTemplate";

        private int _TepId;
        private int _PId;
        private string _TepModuleName;
        private string _TepName;
        private string _TepContent;
        private string _TepImage;

        internal int GetTepId()
        {
            return _TepId;
        }

        internal void SetTepId(int value)
        {
            _TepId = value;
        }

        internal int GetParentId()
        {
            return _PId;
        }

        internal void SetParentId(int value)
        {
            _PId = value;
        }

        internal string GetTepModuleName()
        {
            return _TepModuleName;
        }

        internal void SetTepModuleName(string value)
        {
            _TepModuleName = value;
        }

        internal string GetTepName()
        {
            return _TepName;
        }

        internal void SetTepName(string value)
        {
            _TepName = value;
        }

        internal string GetTepContent()
        {
            return _TepContent;
        }

        internal void SetTepContent(string value)
        {
            _TepContent = value;
        }

        internal string GetTepImage()
        {
            return _TepImage;
        }

        internal void SetTepImage(string value)
        {
            _TepImage = value;
        }

        /// <summary>
        /// Leaves the IDs at 0 and the strings at null until Fill or the setters run.
        /// </summary>
        internal TemplateInfo()
        {

        }

        /// <summary>
        /// PId is stored as the parent ID, and every value is assigned as given, with no checks.
        /// </summary>
        internal TemplateInfo(int TepId, int PId, string TepModuleName, string TepName, string TepContent, string TepImage)
        {

            SetTepId(TepId);
            SetParentId(PId);
            SetTepModuleName(TepModuleName);
            SetTepName(TepName);
            SetTepContent(TepContent);
            SetTepImage(TepImage);


        }
        #region IHydratable Members
        public void Fill(IDataReader dr)
        {
            // Each current field value is passed to Null.SetNull so it can pick the null value for
            // that field's type when the column holds a database null. The field is read before it
            // is overwritten, and every column named here must exist in the reader.
            SetTepId(Convert.ToInt32(DotNetNuke.Common.Utilities.Null.SetNull(dr["TepId"], GetTepId())));
            SetParentId(Convert.ToInt32(DotNetNuke.Common.Utilities.Null.SetNull(dr["PId"], GetParentId())));
            SetTepModuleName(Convert.ToString(DotNetNuke.Common.Utilities.Null.SetNull(dr["TepModuleName"], GetTepModuleName())));
            SetTepName(Convert.ToString(DotNetNuke.Common.Utilities.Null.SetNull(dr["TepName"], GetTepName())));
            SetTepContent(Convert.ToString(DotNetNuke.Common.Utilities.Null.SetNull(dr["TepContent"], GetTepContent())));
            SetTepImage(Convert.ToString(DotNetNuke.Common.Utilities.Null.SetNull(dr["TepImage"], GetTepImage())));
        }
        /// <summary>
        /// KeyID reads and writes the same field as GetTepId and SetTepId.
        /// </summary>
        public int KeyID
        {
            get { return GetTepId(); }
            set { SetTepId(value); }
        }
        #endregion
    }
}
