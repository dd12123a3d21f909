/*
 * Exposes an archive entry's data as XML-serializable properties. Most of them read and write
 * generic backing slots such as customTextA, customIntC, customBoolA and customDateA rather than
 * fields named after them. Apart from LocalDownloadSource, each property is a plain getter and
 * setter with no validation, conversion or change tracking, so reads return exactly what was last
 * assigned. The XmlElement attributes fix the element names that XmlSerializer writes and reads.
 * LocalDownloadSource is the only member with logic: it loads the archive's type document by ArcId
 * and PortalID on first read and caches it in Document.
 */
using System;
using DotNetNuke;
using DotNetNuke.Entities;
using DotNetNuke.Entities.Modules;
using System.Xml.Serialization;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Framework.JavaScriptLibraries;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Users;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : BaseEntityInfo, IHydratable, IPropertyAccess
    {
        /// <summary>
        /// These two flags are the only backing fields declared here. Every other property stores
        /// its value in a field that is not declared in this part of the class.
        /// </summary>
        private bool isActive, approved;
        /// <summary>
        /// The element name is lowercase while most others match the property name. XmlSerializer
        /// matches names case-sensitively, so changing the case changes which XML element fills
        /// this property.
        /// </summary>
        [XmlElement("isactive")]
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// The comment text is stored and returned as is. A null value stays null, and nothing here
        /// trims or limits its length.
        /// </summary>
        [XmlElement("comment")]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        [XmlElement("approved")]
        public bool Approved
        {
            get { return approved; }
            set { approved = value; }
        }
        
        /// <summary>
        /// /////////////////////////////////////archives////////////////////////////////////////////////////////////
        /// </summary>
        [XmlElement("DisplayName")]
        public string DisplayName
        {
            // The display name and the two culture codes that follow use the text slots A, B and
            // C. No two properties in this class share a backing slot, so moving one onto a slot
            // already used here would make two properties overwrite each other.
            get { return customTextA; }
            set { customTextA = value; }
        }       

        /// <summary>
        /// The culture code is a free string and is not checked against any culture list. A value
        /// that CultureCode accepts here may still fail wherever it is later parsed.
        /// </summary>
        [XmlElement("CultureCode")]
        public string CultureCode
        {
            get { return customTextB; }
            set { customTextB = value; }
        }

        [XmlElement("DefaultCultureCode")]
        public string DefaultCultureCode
        {
            get { return customTextC; }
            set { customTextC = value; }
        }
        /// <summary>
        /// /////////////////////////////////////////<category>/////////////////////////////////////////////////
        /// </summary>
        [XmlElement("CategoryId")]
        public int CategoryId
        {
            // The category and content type ids use dedicated fields rather than the generic int
            // slots. A value of 0 is stored as is and carries no meaning in this class.
            get { return categoryId; }
            set { categoryId = value; }
        }
        [XmlElement("ContentTypeId")]
        public int ContentTypeId
        {
            get { return contentTypeId; }
            set { contentTypeId = value; }
        }

        /// <summary>
        /// /////////////////////////////////////<setting>////////////////////////////////////////////////////
        /// </summary>
        [XmlElement("DetailTabId")]
        public int DetailTabId
        {           
            // The detail tab id shares the generic int slot family with Money and ModifyByUser
            // (slots C, D and H). It only stores the id and does not check that a tab exists.
            get { return customIntC; }
            set { customIntC = value; }
        }
       
        [XmlElement("DetailTemplate")]
        public string DetailTemplate
        {
            // The detail, unauthorized and special list templates are kept as raw strings in text
            // slots D, E and F. Nothing here parses, checks or chooses between them.
            get { return customTextD; }
            set { customTextD = value; }
        }

        [XmlElement("UnauthorizedDetailTemplate")]
        public string UnauthorizedDetailTemplate
        {
            get { return customTextE; }
            set { customTextE = value; }
        }

        [XmlElement("SpecialListTemplate")]
        public string SpecialListTemplate
        {
            get { return customTextF; }
            set { customTextF = value; }
        }


        [XmlElement("PermissionControl")]
        public bool PermissionControl
        {
            // Stored in bool slot A. The getter only returns the flag and applies no permission
            // check itself.
            get { return customBoolA; }
            set { customBoolA = value; }
        }

        /// <summary>
        /// //////////////////////////////////// archive details///////////////////////////////////////////////////////////
        /// </summary>
        
        
        [XmlElement("CategoryName")]
        public string CategoryName
        {
            // The category name and title are held in their own fields, next to the archive's own
            // Title and ShortTitle in text slots K and L. The two pairs are set independently, so
            // one never updates the other.
            get { return categoryName; }
            set { categoryName = value; }
        }


        [XmlElement("CategoryTitle")]
        public string CategoryTitle
        {
            get { return categoryTitle; }
            set { categoryTitle = value; }
        }






        /// <summary>
        /// ////////////////////////////////////////////////////////////////////////archives/////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// </summary>

        [XmlElement("Position")]
        public string Position
        {
            get { return customTextI; }
            set { customTextI = value; }
        }

        [XmlElement("Property")]
        public string Property
        {
            get { return customTextJ; }
            set { customTextJ = value; }
        }
        
        [XmlElement("Title")]
        public string Title
        {
            get { return customTextK; }
            set { customTextK = value; }
        }
        [XmlElement("ShortTitle")]
        public string ShortTitle
        {
            get { return customTextL; }
            set { customTextL = value; }
        }

        [XmlElement("SEOTitle")]
        public string SEOTitle
        {
            get { return customTextM; }
            set { customTextM = value; }
        }

        [XmlElement("Keywords")]
        public string Keywords
        {
            get { return customTextN; }
            set { customTextN = value; }
        }

        [XmlElement("Description")]
        public string Description
        {
            get { return customTextO; }
            set { customTextO = value; }
        }

        [XmlElement("Author")]
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        [XmlElement("Source")]
        public string Source
        {
            get { return customTextQ; }
            set { customTextQ = value; }
        }

        [XmlElement("Summary")]
        public string Summary
        {
            get { return customTextR; }
            set { customTextR = value; }
        }

        [XmlElement("ArcContent")]
        public string ArcContent
        {
            get { return arcContent; }
            set { arcContent = value; }
        }

        [XmlElement("Money")]
        public int Money
        {
            // Money is an int slot, so it can hold only whole numbers and no fractional amounts.
            get { return customIntD; }
            set { customIntD = value; }
        }

        [XmlElement("ArcOrder")]
        public int ArcOrder
        {
            get { return arcOrder; }
            set { arcOrder = value; }
        }

        [XmlElement("PubDate")]
        public DateTime PubDate
        {
            // The date properties use slots A to E and G of the date family, with F unused here.
            // Each is a non-nullable DateTime, so an empty date cannot be expressed as null.
            get { return customDateA; }
            set { customDateA = value; }
        }

        [XmlElement("StartDate")]
        public DateTime StartDate
        {
            // StartDate and EndDate are set independently, and nothing here requires StartDate to
            // be on or before EndDate.
            get { return customDateB; }
            set { customDateB = value; }
        }

        [XmlElement("EndDate")]
        public DateTime EndDate
        {
            get { return customDateC; }
            set { customDateC = value; }
        }

        [XmlElement("Flag")]
        public string Flag
        {
            get { return customTextT; }
            set { customTextT = value; }
        }

        [XmlElement("Click")]
        public int Click
        {
            get { return click; }
            set { click = value; }
        }

        [XmlElement("IsDeleted")]
        public bool IsDeleted
        {
            // IsDeleted covers the archive and uses bool slot B. CateIsDeleted covers the category
            // and uses its own field, so setting one leaves the other unchanged.
            get { return customBoolB; }
            set { customBoolB = value; }
        }

        [XmlElement("CateIsDeleted")]
        public bool CateIsDeleted
        {
            get { return cateIsDeleted; }
            set { cateIsDeleted = value; }
        }

        [XmlElement("Litpic")]
        public string Litpic
        {
            get { return customTextU; }
            set { customTextU = value; }
        }

        [XmlElement("Lastpost")]
        public DateTime Lastpost
        {
            get { return customDateD; }
            set { customDateD = value; }
        }

        [XmlElement("IsPublished")]
        public bool IsPublished
        {
            // IsPublished and PublishedDate are separate slots. Setting the flag does not stamp a
            // date, and setting a date does not raise the flag.
            get { return customBoolD; }
            set { customBoolD = value; }
        }

        [XmlElement("PublishedDate")]
        public DateTime PublishedDate
        {
            get { return customDateE; }
            set { customDateE = value; }
        }

        [XmlElement("CreateOnDate")]
        public DateTime CreateOnDate
        {
            get { return createOnDate; }
            set { createOnDate = value; }
        }

        [XmlElement("CreateByUser")]
        public int CreateByUser
        {
            get { return createByUser; }
            set { createByUser = value; }
        }

        [XmlElement("CreateByUserName")]
        public string CreateByUserName
        {
            get { return createByUserName; }
            set { createByUserName = value; }
        }

        [XmlElement("ModifyByUser")]
        public int ModifyByUser
        {
            get { return customIntH; }
            set { customIntH = value; }
        }

        [XmlElement("modifyondate")]
        public DateTime ModifyOnDate
        {
            // The element name is lowercase, unlike CreateOnDate, so serialized XML must use
            // exactly this casing for the value to be read back.
            get { return customDateG; }
            set { customDateG = value; }
        }

        [XmlElement("AllowComments")]
        public bool AllowComments
        {
            get { return allowComments; }
            set { allowComments = value; }
        }

        [XmlElement("PermaLink")]
        public string PermaLink
        {
            get { return customTextW; }
            set { customTextW = value; }
        }

        [XmlElement("DownloadImage")]
        public bool DownloadImage
        {
            get { return customBoolF; }
            set { customBoolF = value; }
        }

        [XmlElement("CommentCount")]
        public int CommentCount
        {
            get { return commentCount; }
            set { commentCount = value; }
        }

        [XmlElement("Copyright")]
        public string Copyright
        {
            get { return copyright; }
            set { copyright = value; }
        }

        [XmlElement("DisplayCopyright")]
        public bool DisplayCopyright
        {
            get { return customBoolG; }
            set { customBoolG = value; }
        }

        [XmlElement("AddedDate")]
        public DateTime AddedDate
        {
            get { return addedDate; }
            set { addedDate = value; }
        }

        [XmlElement("SyndicationEmail")]
        public string SyndicationEmail
        {
            get { return customTextY; }
            set { customTextY = value; }
        }

        [XmlElement("RssURL")]
        public string RssURL
        {
            get { return customTextZ; }
            set { customTextZ = value; }
        }

        [XmlElement("Tags")]
        public string Tags
        {
            // Tags are held as one string in slot AA. Any splitting into separate tags happens
            // outside this getter.
            get { return customTextAA; }
            set { customTextAA = value; }
        }

        //////////////////////////////////////////////////typedocuments//////////////////////////////////////////////////////////
        public TypeDocumentInfo LocalDownloadSource
        {
            get
            {
                // Document acts as a cache. Once a non-null document has been loaded or assigned,
                // later reads return it without querying again.
                if (Document == null)
                {
                    // The lookup uses the current ArcId and PortalID. If ArcId changes after a
                    // document has been cached, this getter still returns the old document.
                    var td = TypeDocumentController.GetTypeDocumentByArchiveId(ArcId, this.PortalID);

                    // If the lookup returns null, Document stays null and the next read runs the
                    // query again.
                    Document = td;
                }

                return Document;
            }
        }

    }

}
