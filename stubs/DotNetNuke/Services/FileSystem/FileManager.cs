// Stand-in for DotNetNuke.Services.FileSystem (DotNetNuke.dll): files kept for real under the portal's
// home directory (site/Portals/0/).
namespace DotNetNuke.Services.FileSystem
{
    public interface IFileInfo
    {
        int FileId { get; set; }
        int PortalId { get; set; }
        string FileName { get; set; }
        string Folder { get; set; }
        string RelativePath { get; }
        string PhysicalPath { get; }
        long Size { get; set; }
    }
}
