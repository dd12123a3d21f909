/*
 * Static layer that reads the type image records of an archive into TypeImageInfo objects and
 * sends changes back through the DataProvider singleton. Reads hand the provider's result to CBO,
 * which maps its columns onto a list or a single object. Writes unpack the fields of a
 * TypeImageInfo into one long positional argument list. Add, update and synchronize share the same
 * field sequence; update and synchronize lead it with ImageID, and synchronize appends a trailing
 * flag.
 */
using System.Collections.Generic;

using GalvaRio.ContentManager.Components.Business;

using DotNetNuke.Common.Utilities;
using Microsoft.ApplicationBlocks.Data;

namespace GalvaRio.ContentManager.TypeImages
{
	internal class TypeImageService
	{
		/// <summary>
		/// Returns the type images of one archive for the given portal and culture;
		/// CBO.FillCollection gives an empty list when no rows come back.
		/// </summary>
		internal static List<TypeImageInfo> GetTypeImagesByArchiveId(int ArchiveID, int PortalID, string cultureCode)
		{
			return CBO.FillCollection<TypeImageInfo>(GalvaRio.ContentManager.DataProvider.Instance().GetTypeImagesByArchiveId(ArchiveID, PortalID, cultureCode));
		}

		/// <summary>
		/// Looks up one image; CBO.FillObject returns null when no row matches, so callers must
		/// check the result. The arguments reach the provider as image, archive, portal, so the
		/// provider's signature decides which value lands where.
		/// </summary>
		internal static TypeImageInfo GetTypeImageByImageId(int ImageID, int PortalID, int ArchiveID, string cultureCode)
		{
			return CBO.FillObject<TypeImageInfo>(GalvaRio.ContentManager.DataProvider.Instance().GetTypeImageByImageId(ImageID, ArchiveID, PortalID, cultureCode));
		}
		
		/// <summary>
		/// Removes the type images of an archive in one provider call; only the portal and archive
		/// identifiers are passed, so culture plays no part.
		/// </summary>
		internal static void DeleteTypeImagesByArchiveId(int PortalId, int ArchiveID)
		{
			GalvaRio.ContentManager.DataProvider.Instance().DeleteTypeImagesByArchiveId(PortalId, ArchiveID);
		}

		/// <summary>
		/// Removes one image by its ID within the portal, without any archive or culture filter.
		/// </summary>
		internal static void DeleteTypeImageByImageId(int PortalId, int ImageID)
		{
			GalvaRio.ContentManager.DataProvider.Instance().DeleteTypeImageByImageId(PortalId, ImageID);
		}

		/// <summary>
		/// Returns the int the provider yields for the insert; ImageID is not passed, so the new
		/// record's ID is not taken from info. The arguments are positional: the plain fields come
		/// first, then Title, Caption and CultureCode, then the localized fields. Adding or
		/// reordering a TypeImageInfo field therefore means changing this call and the provider
		/// together.
		/// </summary>
		internal static int AddTypeImage(TypeImageInfo info)
		{
			return GalvaRio.ContentManager.DataProvider.Instance().AddTypeImage(info.PortalID, info.ArchiveID, info.Thumnail, info.FileName,info.IsDefaultImage, info.OrderIndex, info.DefaultCultureCode, info.Text2H1, info.Text2H2, info.Text2H3, info.Text2H4, info.Text2H5, info.Text2H6, info.Text5H1, info.Text5H2, info.Text5H3, info.Text5H4, info.Text5H5, info.Text5H6, info.Text2K1, info.Text2K2, info.Text2K3, info.Text2K4, info.Text2K5, info.Text2K6, info.IntSetting1, info.IntSetting2, info.IntSetting3, info.IntSetting4, info.BoolSetting1, info.BoolSetting2, info.BoolSetting3, info.BoolSetting4, info.DateSetting1, info.DateSetting2, info.DateSetting3, info.DateSetting4, info.FloatSetting1, info.FloatSetting2, info.FloatSetting3, info.FloatSetting4, info.Title, info.Caption, info.CultureCode, info.LocalizedText2H1, info.LocalizedText2H2, info.LocalizedText2H3, info.LocalizedText2H4, info.LocalizedText2H5, info.LocalizedText2H6, info.LocalizedText5H1, info.LocalizedText5H2, info.LocalizedText5H3, info.LocalizedText5H4, info.LocalizedText5H5, info.LocalizedText5H6, info.LocalizedText2K1, info.LocalizedText2K2, info.LocalizedText2K3, info.LocalizedText2K4, info.LocalizedText2K5, info.LocalizedText2K6, info.LocalizedInt1, info.LocalizedInt2, info.LocalizedInt3, info.LocalizedInt4, info.LocalizedBool1, info.LocalizedBool2, info.LocalizedBool3, info.LocalizedBool4, info.ILDT1, info.ILDT2, info.ILDT3, info.ILDT4, info.LocalizedFloat1, info.LocalizedFloat2, info.LocalizedFloat3, info.LocalizedFloat4);
		}
		/// <summary>
		/// Uses the same positional sequence as AddTypeImage, led by info.ImageID to pick the
		/// record to overwrite; nothing is returned to the caller.
		/// </summary>
		internal static void UpdateTypeImage(TypeImageInfo info)
		{
			GalvaRio.ContentManager.DataProvider.Instance().UpdateTypeImage(info.ImageID, info.PortalID, info.ArchiveID, info.Thumnail, info.FileName, info.IsDefaultImage, info.OrderIndex, info.DefaultCultureCode, info.Text2H1, info.Text2H2, info.Text2H3, info.Text2H4, info.Text2H5, info.Text2H6, info.Text5H1, info.Text5H2, info.Text5H3, info.Text5H4, info.Text5H5, info.Text5H6, info.Text2K1, info.Text2K2, info.Text2K3, info.Text2K4, info.Text2K5, info.Text2K6, info.IntSetting1, info.IntSetting2, info.IntSetting3, info.IntSetting4, info.BoolSetting1, info.BoolSetting2, info.BoolSetting3, info.BoolSetting4, info.DateSetting1, info.DateSetting2, info.DateSetting3, info.DateSetting4, info.FloatSetting1, info.FloatSetting2, info.FloatSetting3, info.FloatSetting4, info.Title, info.Caption, info.CultureCode, info.LocalizedText2H1, info.LocalizedText2H2, info.LocalizedText2H3, info.LocalizedText2H4, info.LocalizedText2H5, info.LocalizedText2H6, info.LocalizedText5H1, info.LocalizedText5H2, info.LocalizedText5H3, info.LocalizedText5H4, info.LocalizedText5H5, info.LocalizedText5H6, info.LocalizedText2K1, info.LocalizedText2K2, info.LocalizedText2K3, info.LocalizedText2K4, info.LocalizedText2K5, info.LocalizedText2K6, info.LocalizedInt1, info.LocalizedInt2, info.LocalizedInt3, info.LocalizedInt4, info.LocalizedBool1, info.LocalizedBool2, info.LocalizedBool3, info.LocalizedBool4, info.ILDT1, info.ILDT2, info.ILDT3, info.ILDT4, info.LocalizedFloat1, info.LocalizedFloat2, info.LocalizedFloat3, info.LocalizedFloat4);
		}

		/// <summary>
		/// Passes the full field sequence led by ImageID, as UpdateTypeImage does, and appends nuke
		/// as the last argument.
		/// </summary>
		internal static void SynchronizeTypeImage(TypeImageInfo info, bool nuke)
		{
			GalvaRio.ContentManager.DataProvider.Instance().SyncronizeTypeImage(info.ImageID, info.PortalID, info.ArchiveID, info.Thumnail, info.FileName, info.IsDefaultImage, info.OrderIndex, info.DefaultCultureCode, info.Text2H1, info.Text2H2, info.Text2H3, info.Text2H4, info.Text2H5, info.Text2H6, info.Text5H1, info.Text5H2, info.Text5H3, info.Text5H4, info.Text5H5, info.Text5H6, info.Text2K1, info.Text2K2, info.Text2K3, info.Text2K4, info.Text2K5, info.Text2K6, info.IntSetting1, info.IntSetting2, info.IntSetting3, info.IntSetting4, info.BoolSetting1, info.BoolSetting2, info.BoolSetting3, info.BoolSetting4, info.DateSetting1, info.DateSetting2, info.DateSetting3, info.DateSetting4, info.FloatSetting1, info.FloatSetting2, info.FloatSetting3, info.FloatSetting4, info.Title, info.Caption, info.CultureCode, info.LocalizedText2H1, info.LocalizedText2H2, info.LocalizedText2H3, info.LocalizedText2H4, info.LocalizedText2H5, info.LocalizedText2H6, info.LocalizedText5H1, info.LocalizedText5H2, info.LocalizedText5H3, info.LocalizedText5H4, info.LocalizedText5H5, info.LocalizedText5H6, info.LocalizedText2K1, info.LocalizedText2K2, info.LocalizedText2K3, info.LocalizedText2K4, info.LocalizedText2K5, info.LocalizedText2K6, info.LocalizedInt1, info.LocalizedInt2, info.LocalizedInt3, info.LocalizedInt4, info.LocalizedBool1, info.LocalizedBool2, info.LocalizedBool3, info.LocalizedBool4, info.ILDT1, info.ILDT2, info.ILDT3, info.ILDT4, info.LocalizedFloat1, info.LocalizedFloat2, info.LocalizedFloat3, info.LocalizedFloat4, nuke);
		}
	}
}
