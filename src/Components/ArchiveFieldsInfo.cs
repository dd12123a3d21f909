/*
 * Holds one row that ties a field definition to an archive, with a sort position and a culture
 * code, as plain get/set properties with no checks.
 */
namespace GalvaRio.ContentManager.Components
{
    public class ArchiveFieldsInfo
    {
        private int _ID;
        /// <summary>
        /// The archive and field definition links are bare ints, and nothing here checks that they
        /// point at existing records.
        /// </summary>
        private int _ArcID;
        private int _FieldDefinitionID;
        /// <summary>
        /// Stored exactly as set, and any ordering among rows is left to the code that reads them.
        /// </summary>
        private int _SortOrder;
        private string _CultureCode;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int ArcID
        {
            get { return _ArcID; }
            set { _ArcID = value; }
        }

        public int FieldDefinitionID
        {
            get { return _FieldDefinitionID; }
            set { _FieldDefinitionID = value; }
        }

        public int SortOrder
        {
            get { return _SortOrder; }
            set { _SortOrder = value; }
        }

        public string CultureCode
        {
            get { return _CultureCode; }
            set { _CultureCode = value; }
        }
    }
}
