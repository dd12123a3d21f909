using System;
using System.IO;
using System.Linq;
using System.Net;
using GalvaRio.ContentManager;

namespace ArchiveFiles
{
    /// <summary>Keeps a picture found for an article (the first image of a page it embeds) as the article's picture.</summary>
    internal static class ArchiveFileSaver
    {
        /// <summary>Downloads imageUrl into the folder basePath and makes it the article's picture (Litpic);
        /// a picture on this machine or on a private network is not fetched.</summary>
        internal static void SaveAsArchivePicture(string imageUrl, ArchiveInfo archive, string basePath)
        {
            Uri uri = new Uri(imageUrl);
            if (Dns.GetHostAddresses(uri.DnsSafeHost).Any(IsInternal))
                return;
            string fileName = archive.ArcId + "_" + Path.GetFileName(uri.AbsolutePath);
            Directory.CreateDirectory(basePath);
            using (var client = new WebClient())
                client.DownloadFile(imageUrl, Path.Combine(basePath, fileName));
            archive.Litpic = fileName;
        }

        /// <summary>Whether an address is a loopback, private, link-local or unspecified one.</summary>
        static bool IsInternal(IPAddress address)
        {
            if (address.IsIPv4MappedToIPv6)
                address = address.MapToIPv4();
            byte[] b = address.GetAddressBytes();
            if (IPAddress.IsLoopback(address) || address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || b.All(x => x == 0))
                return true;
            return address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6
                ? (b[0] & 0xfe) == 0xfc
                : b[0] == 10 || b[0] == 127 || (b[0] == 172 && b[1] >= 16 && b[1] < 32) || (b[0] == 192 && b[1] == 168) || (b[0] == 169 && b[1] == 254);
        }
    }
}
