/*
 * Reads and writes flash banner image records through the DataProvider singleton, with CBO mapping
 * each result into FlashImageInfo objects. Single-image lookup takes one of two routes: while
 * caching is allowed and not bypassed, it loads every image for the tab module and culture and
 * searches that list by ImageID; otherwise it queries the one image directly.
 * GetFlashImagesCallBack builds the same list as GetFlashBannerImagesByTabModuleId from cache
 * callback arguments. Add, update and delete pass their values straight to the provider and return
 * what it returns.
 */
#region Provider Using Statements

using System;

using DotNetNuke.Framework;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Host;
using System.Collections.Generic;

#endregion

namespace GalvaRio.ContentManager.Components.Business
{
    public class FlashBannerController
    {
        /// <summary>
        /// TabModuleId is used only on the list-scan route; the direct query matches on PortalID,
        /// ImageId and CultureCode alone.
        /// </summary>
        public static FlashImageInfo GetFlashImageByImageId(int PortalID, int TabModuleId, string CultureCode, int ImageId, bool IgnoreCache = false)
        {
            if (!(IgnoreCache))
            {
                if (DotNetNuke.Entities.Host.Host.PerformanceSetting != DotNetNuke.Common.Globals.PerformanceSettings.NoCaching)
                {
                    List<FlashImageInfo> FlashList = GetFlashBannerImagesByTabModuleId(PortalID, TabModuleId, CultureCode);
                    // Linear scan that returns the first entry whose ImageID matches, so with
                    // duplicate ids the earliest in provider order wins.
                    foreach (FlashImageInfo FII in FlashList)
                    {
                        if (FII.ImageID == ImageId)
                        {
                            return FII;
                        }
                    }
                    // Returned both when the list is empty and when no entry has the requested id.
                    return null;
                }
                else
                {
                    // Reached when the host performance setting is NoCaching.
                    return CBO.FillObject<FlashImageInfo>(DataProvider.Instance().GetFlashBannerImagesByImageId(PortalID, ImageId, CultureCode));
                }
            }
            else
            {
                return CBO.FillObject<FlashImageInfo>(DataProvider.Instance().GetFlashBannerImagesByImageId(PortalID, ImageId, CultureCode));
            }
        }

        public static List<FlashImageInfo> GetFlashBannerImagesByTabModuleId(int PortalID, int TabModuleId, string CultureCode)
        {
            return CBO.FillCollection<FlashImageInfo>(DataProvider.Instance().GetFlashBannerImagesByTabModuleId(PortalID, TabModuleId, CultureCode));
        }

        public static object GetFlashImagesCallBack(CacheItemArgs cacheItemArgs)
        {
            // ParamList must hold, in this order, an int portal id, an int tab module id and a
            // string culture code; any other type makes the cast throw.
            int PortalID = (int)cacheItemArgs.ParamList[0];
            int TabModuleId = (int)cacheItemArgs.ParamList[1];
            string CultureCode = (string)cacheItemArgs.ParamList[2];
            return CBO.FillCollection<FlashImageInfo>(DataProvider.Instance().GetFlashBannerImagesByTabModuleId(PortalID, TabModuleId, CultureCode));
        }

        public static int AddFlashBannerImage(FlashImageInfo FII)
        {
            // Uses the object's TabModuleID to choose the owning module; the update overload takes
            // ImageID in that position instead.
            return AddFlashBannerImage(FII.TabModuleID, FII.PortalID, FII.LinkToArchive, FII.LinkArchiveID, FII.LinkUrl, FII.Clicks, FII.OrderIndex, FII.DefaultCultureCode, FII.StartDate, FII.EndDate, FII.CultureCode, FII.ImageFileName, FII.Title, FII.Caption);  
        }

        public static int AddFlashBannerImage(int TabModuleId, int PortalID, bool LinkToArchive, int LinkArchiveID, string LinkUrl, int Clicks, int OrderIndex, string DefaultCultureCode, DateTime StartDate, DateTime EndDate, string CultureCode, string ImageFileName, string Title, string Caption)
        {
            return DataProvider.Instance().AddFlashBannerImage(TabModuleId, PortalID, LinkToArchive, LinkArchiveID, LinkUrl, Clicks, OrderIndex, DefaultCultureCode, StartDate, EndDate, CultureCode, ImageFileName, Title, Caption);        
        }

        public static bool UpdateFlashBannerImage(FlashImageInfo FII)
        {
            return UpdateFlashBannerImage(FII.ImageID, FII.PortalID, FII.LinkToArchive, FII.LinkArchiveID, FII.LinkUrl, FII.Clicks, FII.OrderIndex, FII.DefaultCultureCode, FII.StartDate, FII.EndDate, FII.CultureCode, FII.ImageFileName, FII.Title, FII.Caption);
        }

        /// <summary>
        /// Has no tab module parameter, so an update cannot move an image to another module.
        /// </summary>
        public static bool UpdateFlashBannerImage(int ImageID, int PortalID, bool LinkToArchive, int LinkArchiveID, string LinkUrl, int Clicks, int OrderIndex, string DefaultCultureCode, DateTime StartDate, DateTime EndDate, string CultureCode, string ImageFileName, string Title, string Caption)
        {
            return DataProvider.Instance().UpdateFlashBannerImage(ImageID, PortalID, LinkToArchive, LinkArchiveID, LinkUrl, Clicks, OrderIndex, DefaultCultureCode, StartDate, EndDate, CultureCode, ImageFileName, Title, Caption);
        }

        public static void DeleteFlashBannerImage(int ImageID)
        {
            DataProvider.Instance().DeleteFlashBannerImage(ImageID);
        }
    }
}
