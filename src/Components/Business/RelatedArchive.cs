/*
 * Holds one relation row between two archive ids, with a relationship type and a title, for DNN's
 * hydration path. The constructor marks every field with Null sentinels, Fill overwrites them from
 * a reader row, and KeyID exposes RID as the key.
 */
using System;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;

namespace GalvaRio.ContentManager.Components.Business
{
    public class RelatedArchive : IHydratable
    {
        private int _RID;
        private int _ArchiveId;
        private int _RelatedArcId;
        private int _RelationshipType;
        private string _Title;

        public int RID
        {
            get
            {
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }

        public int ArchiveId
        {
            get
            {
                return this._ArchiveId;
            }
            set
            {
                this._ArchiveId = value;
            }
        }

        public int RelatedArcId
        {
            get
            {
                return this._RelatedArcId;
            }
            set
            {
                this._RelatedArcId = value;
            }
        }

        public int RelationshipType
        {
            get
            {
                return this._RelationshipType;
            }
            set
            {
                this._RelationshipType = value;
            }
        }

        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this._Title = value;
            }
        }

        /// <summary>
        /// The sentinels let callers tell an object that was never filled from one holding real
        /// zeros or empty strings.
        /// </summary>
        public RelatedArchive()
        {
            this.RID = Null.NullInteger;
            this.ArchiveId = Null.NullInteger;
            this.RelatedArcId = Null.NullInteger;
            this.RelationshipType = Null.NullInteger;
            this.Title = Null.NullString;
        }
        /// <summary>
        /// Each named column must exist in the reader, since indexing a missing column throws. A
        /// DBNull value becomes Null.NullInteger or Null.NullString instead of throwing.
        /// </summary>
        public void Fill(IDataReader dr)
        {
            this.RID = Null.SetNullInteger(dr["RID"]);
            this.ArchiveId = Null.SetNullInteger(dr["ArchiveId"]);
            this.RelatedArcId = Null.SetNullInteger(dr["RelatedArcId"]);
            this.RelationshipType = Null.SetNullInteger(dr["RelationshipType"]);
            this.Title = Null.SetNullString(dr["Title"]);
        }
        public int KeyID
        {
            get
            {
                return this.RID;
            }
            set
            {
                // value is already an int, so Convert.ToInt32 returns it unchanged, and setting
                // KeyID is the same as setting RID.
                this.RID = Convert.ToInt32(value);

            }
        }
    }
}
