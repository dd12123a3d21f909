/*
 * Represents one link between an archive and a category, carrying the category's name, and fills
 * itself from a data reader row through DotNetNuke's IHydratable contract, with KeyID standing for
 * VCID.
 */
using System;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;

namespace GalvaRio.ContentManager.Components.Business
{
    public class ViceCategory : IHydratable
    {
        public int VCID { get; set; }

        public int ArchiveId { get; set; }

        public int CategoryId { get; set; }

        public string CategoryName { get; set; }
        /// <summary>
        /// Every field starts at the DotNetNuke null sentinel for its type until Fill or a setter
        /// replaces it.
        /// </summary>
        public ViceCategory()
        {
            VCID = Null.NullInteger;
            ArchiveId = Null.NullInteger;
            CategoryId = Null.NullInteger;
            CategoryName = Null.NullString;
        }

        /// <summary>
        /// Fill用于 由SQL形成数据
        /// </summary>
        public void Fill(IDataReader dr)
        {
            // The reader must expose all four columns by these names, and a database null becomes
            // the same sentinel the constructor uses.
            VCID = Null.SetNullInteger(dr["VCID"]);
            ArchiveId = Null.SetNullInteger(dr["ArchiveId"]);
            CategoryId = Null.SetNullInteger(dr["CategoryId"]);
            CategoryName = Null.SetNullString(dr["CategoryName"]);
        }

        public int KeyID
        {
            get
            {
                return VCID;
            }
            set
            {
                VCID = Convert.ToInt32(value);
            }
        }
    }
}
