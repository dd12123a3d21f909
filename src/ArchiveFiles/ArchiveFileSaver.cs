using System;
using System.IO;
using System.Net;
using GalvaRio.ContentManager;

namespace ArchiveFiles
{
    /// <summary>Keeps a picture found for an article (the first image of a page it embeds) as the article's picture.</summary>
    internal static class ArchiveFileSaver
    {
        /// <summary>Downloads imageUrl into the folder basePath and makes it the article's picture (Litpic).</summary>
        internal static void SaveAsArchivePicture(string imageUrl, ArchiveInfo archive, string basePath)
        {
            string fileName = archive.ArcId + "_" + Path.GetFileName(new Uri(imageUrl).AbsolutePath);
            Directory.CreateDirectory(basePath);
            using (var client = new WebClient())
                client.DownloadFile(imageUrl, Path.Combine(basePath, fileName));
            archive.Litpic = fileName;
        }
    }
}
