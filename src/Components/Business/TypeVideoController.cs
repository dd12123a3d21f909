/*
 * Static data-access helpers for a video record tied to a portal and an archive, each handing off
 * to the DataProvider singleton. GetTypeVideo reads a row and maps its columns onto TypeVideoInfo
 * with CBO.FillObject, while the add and update methods pass each TypeVideoInfo field as a
 * separate argument. The read call takes ArchiveID before PortalID, whereas the add and update
 * calls take PortalID first.
 */
using System.Data;
using System.Linq;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Content;

namespace GalvaRio.ContentManager.Components.Business
{
	public class TypeVideoController
	{
		internal static TypeVideoInfo GetTypeVideo(int PortalID, int ArchiveID)
		{
			// Retrieve the generic IDataReader from the database
			IDataReader reader = DataProvider.Instance().GetTypeVideoByArchiveId(ArchiveID, PortalID);

			// fill the object
			var typeVideoInfo = (TypeVideoInfo)CBO.FillObject(reader, typeof(TypeVideoInfo));
			return typeVideoInfo;
		}
		
		internal static int AddTypeVideo(TypeVideoInfo typeVideoInfo)
		{
			int result;
			result = DataProvider.Instance().AddTypeVideo(typeVideoInfo.PortalID, typeVideoInfo.ArchiveID, typeVideoInfo.Path, typeVideoInfo.FileName, typeVideoInfo.VideoCover, typeVideoInfo.VideoWidth, typeVideoInfo.VideoHeight, typeVideoInfo.HostedLocally, typeVideoInfo.HostedElsewhere, typeVideoInfo.ExternalUrl, typeVideoInfo.HostedOtherServer, typeVideoInfo.EmbedCode);

			return result;

		}
		
		internal static void UpdateTypeVideo(TypeVideoInfo typeVideoInfo)
		{
			DataProvider.Instance().UpdateTypeVideoByArchiveId(typeVideoInfo.PortalID, typeVideoInfo.ArchiveID, typeVideoInfo.Path, typeVideoInfo.FileName, typeVideoInfo.VideoCover, typeVideoInfo.VideoWidth, typeVideoInfo.VideoHeight, typeVideoInfo.HostedLocally, typeVideoInfo.HostedElsewhere, typeVideoInfo.ExternalUrl, typeVideoInfo.HostedOtherServer, typeVideoInfo.EmbedCode);
		}
	}
}
