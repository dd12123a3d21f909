/*
 * Sorts ContentTypePermissionInfo objects by ascending ContentTypePermissionID, which the
 * collection uses before comparing two collections.
 */
using System.Collections;
using GalvaRio.ContentManager;

namespace ContentTypePermissionSorting
{
    ///-----------------------------------------------------------------------------
    /// <summary>
    /// Compares content type permissions by their ID
    /// </summary>
    ///-----------------------------------------------------------------------------

    internal class ContentTypePermissionIdComparer : IComparer
    {
        #region IComparer Members

        /// <summary>
        /// Both arguments must be ContentTypePermissionInfo. Any other object makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)
        {
            return ((ContentTypePermissionInfo) x).ContentTypePermissionID
                .CompareTo(((ContentTypePermissionInfo) y).ContentTypePermissionID);
        }

        #endregion
    }
}
