/*
 * Rewrites HTML content so that images linked from other hosts are downloaded into the portal's
 * DNN file system, and each src is replaced by the stored file's URL. ResizeImagesInHtml drives
 * the work: it scans img tags, asks isNeedReplaceImageURL whether an address must be fetched,
 * downloads through DownloadImage and saves through CopyToImageFM. Processed images go into the
 * GetImages list, which acts as a lookup so a URL met again reuses its stored name. When the
 * local-copy flag is on and no resized path is held yet, the first image that meets the clsCache
 * thresholds is reduced by ResizeImageFile and that path is kept. Separate helpers delete files
 * and create per-user folders.
 */
#region 导入
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Instrumentation;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;
using DotNetNuke.Web.UI;
using GalvaRio.ContentManager;
#endregion

namespace ImageManagement
{
    /// <summary>
    /// 处理内容中图片的 DNN 服务器端控件。
    /// </summary>
    internal class ImageManagerControl : CompositeControl, ILocalizable
    {
        #region 属性
        /// <summary>
        /// 缩放后的图片路径
        /// </summary>
        private string m_webedit_currentFM;
        /// <summary>
        /// Built in the constructor from the store id and module id; GetCacheSeconds() is passed as
        /// the maximum height and GetExpirySeconds() as the maximum width whenever an image is
        /// checked for resizing.
        /// </summary>
        global::ModuleSettings.SettingsCache clsCache;
        /// <summary>
        /// 是否需要资源化
        /// </summary>
        private bool m_bLocalization = true;

        /// <summary>
        /// 门户ID
        /// </summary>
        private int m_storeId_Cache;

        /// <summary>
        /// 新加的图片集合
        /// </summary>
        private ArrayList m_newAddImages;

        /// <summary>
        /// 图片密度
        /// </summary>
        private int m_imageQualityValue_Cache;

        /// <summary>
        /// 用户信息，验证是否是管理员
        /// </summary>
        private UserInfo m_userInfo_Cache;

        /// <summary>
        /// 是否使用本地副本
        /// </summary>
        private bool m_isCommon_Cache;

        /// <summary>
        /// 本地化资源
        /// </summary>
        private string m_localResourceFile;
        #endregion

        #region 获取/设置
        public int GetPortalId()
        {
            return m_storeId_Cache;
        }

        public void SetPortalId(int portalId)
        {
            m_storeId_Cache = portalId;
        }

        public int GetQuality()
        {
            return m_imageQualityValue_Cache;
        }

        public void SetQuality(int quality)
        {
            m_imageQualityValue_Cache = quality;
        }

        public UserInfo GetCurrentUser()
        {
            return m_userInfo_Cache;
        }

        public void SetCurrentUser(UserInfo userInfo)
        {
            m_userInfo_Cache = userInfo;
        }

        /// <summary>
        /// Gates resizing: both ResizeImagesInHtml and isNeedReplaceImageURL resize only while this
        /// flag is true.
        /// </summary>
        public bool GetUseLocalCopy()
        {
            return m_isCommon_Cache;
        }

        public void SetUseLocalCopy(bool useLocalCopy)
        {
            m_isCommon_Cache = useLocalCopy;
        }

        /// <summary>
        /// Once this path is non-empty, neither method resizes again, so at most one resized copy
        /// is made until the caller resets it.
        /// </summary>
        public string GetResizedImagePath()
        {
            return m_webedit_currentFM;
        }

        public void SetResizedImagePath(string resizedImagePath)
        {
            m_webedit_currentFM = resizedImagePath;
        }
        #endregion

        #region 受保护方法
        #region 属性

        /// <summary>
        /// 获取当前页面的设置。
        /// </summary>
        protected PortalSettings GetCurrentPortalSettings()
        {
            return PortalController.GetCurrentPortalSettings();
        }

        /// <summary>
        /// 检查是否是管理员
        /// </summary>
        /// <returns>true 管理员；false 非管理员</returns>
        protected bool IsHostOrSuperUser()
        {
            // A host tab counts as administrator whatever user was supplied; otherwise only a
            // non-null user with IsSuperUser qualifies.
            if (DotNetNuke.Common.Globals.IsHostTab(GetCurrentPortalSettings().ActiveTab.TabID)) //当为Host时，直接是管理员
            {
                return true;
            }
            else
            {
                if (GetCurrentUser() != null && GetCurrentUser().IsSuperUser) //非Host时，判断传入的用户信息
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取当前文件管理器的根路径
        /// </summary>
        /// <returns>当前文件管理器的根路径</returns>
        protected string GetHomeDirectory()
        {
            // Superusers and host tabs get the host map path; everyone else gets the current
            // portal's home directory map path.
            return !IsHostOrSuperUser() ? GetCurrentPortalSettings().HomeDirectoryMapPath : DotNetNuke.Common.Globals.HostMapPath;
        }

        #endregion

        #endregion

        #region 公开方法
        /// <summary>
        /// 初始化当前控件
        /// </summary>
        public ImageManagerControl(int storeId,int webEditContainerModuleId)
            : base()
        {
            m_webedit_currentFM = ""; //缩放图片路径为空
            Localize = true;        //需要资源化

            m_storeId_Cache = storeId;

            // The cache is bound to the given store id, so SetPortalId later changes only
            // m_storeId_Cache and not the thresholds read from clsCache.
            clsCache=new global::ModuleSettings.SettingsCache(m_storeId_Cache,webEditContainerModuleId);

        }
        #endregion

        #region VB2CS

        /// <summary>
        /// 替换URL的基本工具.图片URL替换;
        /// </summary>
        /// <param name="intTimeFlag">时间戳</param>
        /// <param name="content">需要替换的文章.不能为null，为null那么将发生异常</param>
        /// <param name="destWebEdit">保存图片时的错误信息</param>
        /// <returns>替换后的文章</returns>
        public string ResizeImagesInHtml(int intTimeFlag, string content, ref string destWebEdit)
        {
            // The content arrives HTML-encoded; it is decoded for matching, and every return path
            // encodes it again.
            content = HttpContext.Current.Server.HtmlDecode(content);

            #region “前期处理

            Match m;

            //解析图片URL定义
            string regexImageUrl = "<img[^>]+src\\s*=\\s*['\"]([^\\s'\">]*)['\"][^>]*>";

            // Group 1 of the pattern captures the src value of a quoted attribute inside an img
            // tag; an unquoted src is not matched.
            m = Regex.Match(content, regexImageUrl, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            //第一个元素是完整的URL,后面的是匹配出来的组lable.
            if (!(m.Success))
            {
                // No img tag at all: the content is returned unchanged apart from the
                // decode/encode round trip.
                return HttpContext.Current.Server.HtmlEncode(content);
            }

            #endregion “前期处理

            //有任何转化发生标志
            bool blnContentChanged;
            // Counter appended to generated names so that images saved in the same millisecond
            // still get distinct names; it only advances after a successful download.
            int intTimes = 1;
            #region 图片URL

            while (m.Success)
            {
                // NextMatch keeps scanning the original decoded string, not the string rewritten
                // by Replace, so later matches still see the old URLs.
                string bizImgUrl = m.Groups[1].Value;

                string bizImgName = "";
                blnContentChanged = false;
                // Three cases: true means a new external image to download; false with an empty
                // name means leave the URL alone; false with a name means the URL was already
                // stored earlier and its name is reused.
                if (isNeedReplaceImageURL(bizImgUrl, ref bizImgName)) //是否需要开始转化
                {
                    string strExt = System.IO.Path.GetExtension(bizImgUrl).Replace(".", "");
                    // Name built from the year, month, day, hour, minute, second and millisecond
                    // without zero padding, then the counter and the source extension; for a
                    // source ending in ".PNG" the extension part is "PNG".
                    bizImgName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString()
                        + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString()
                        + DateTime.Now.Millisecond.ToString() + "" + intTimes.ToString() + "." + strExt;
                }
                else if (bizImgName == "")
                {
                    // Local, same-host or unparsable URLs are skipped without touching the
                    // content.
                    m = m.NextMatch();
                    continue;
                }
                else
                {
                    // Already-stored URL: the download is skipped and only the Replace below runs.
                    blnContentChanged = true;
                }

                // Reached only for new external images, since blnContentChanged is true for reused
                // ones.
                if (!blnContentChanged && !string.IsNullOrEmpty(bizImgUrl))
                {
                    byte[] imageData;
                    try
                    {
                        // A WebException skips this image and leaves its src unchanged; other
                        // exceptions propagate to the caller.
                        imageData = DownloadImage(bizImgUrl);
                    }
                    catch (WebException)
                    {
                        m = m.NextMatch();
                        continue;
                    }
                    if (imageData.Length > 0)
                    {
                        MemoryStream ms = new MemoryStream(imageData);
                        string relativePath = "";
                        // CopyToImageFM rewrites bizImgName to the stored file's URL and
                        // relativePath to its portal-relative path; a non-empty result is an error
                        // message.
                        destWebEdit = CopyToImageFM(ref bizImgName, ms, ref relativePath);
                        if (destWebEdit != "")
                        {
                            // On a save error processing stops, and the content is returned with
                            // only the replacements already made; destWebEdit carries the message
                            // to the caller.
                            return HttpContext.Current.Server.HtmlEncode(content);
                        }

                        // Recording the source URL lets later occurrences in this or a later call
                        // reuse the stored name via isNeedReplaceImageURL.
                        GetImages().Add(new ImageInfo(-1, -1, bizImgName, bizImgUrl, 1));
                        // Only the first stored image whose height and width both reach the
                        // thresholds is resized; SetResizedImagePath then closes this branch.
                        if (GetUseLocalCopy() && GetResizedImagePath().Length == 0)
                        {
                            IFileInfo file = FileManager.Instance.GetFile(GetPortalId(), relativePath);
                            if (file != null && file.Height >= clsCache.GetCacheSeconds() && file.Width >= clsCache.GetExpirySeconds())
                            {
                                SetResizedImagePath(ResizeImageFile(bizImgName, clsCache.GetCacheSeconds(), clsCache.GetExpirySeconds(), ""));
                            }
                        }
                        intTimes++;
                    }
                }

                // Replace changes every occurrence of the URL at once, so a repeated URL later
                // finds nothing left to replace.
                content = content.Replace(bizImgUrl, bizImgName);
                m = m.NextMatch();
            }
            #endregion 图片URL

            #region extern
            return HttpContext.Current.Server.HtmlEncode(content);
            #endregion extern
        }

        /// <summary>
        /// 上传文件到ImagesFM，需要替换URL的。
        /// </summary>
        /// <param name="imageNameAndExtension"></param>
        /// <param name="os"></param>
        /// <param name="desUrl"></param>
        /// <returns></returns>
        private string CopyToImageFM(ref string imageNameAndExtension, MemoryStream os, ref string desUrl)
        {
            string ExceptionMessage = "";
            // Extension without the dot, taken from the name passed in.
            string typeOfImage = System.IO.Path.GetExtension(imageNameAndExtension).Replace(".", "");
            const string allowedImageTypes = "";
            if (!string.IsNullOrEmpty(allowedImageTypes) && !allowedImageTypes.ToLower().Contains(typeOfImage.ToLower()))
            {
                string strMessage = Localization.GetString("AdminTransmissionLocalImageError_Resource.Text", this.LocalResourceFile);
                if (string.IsNullOrEmpty(strMessage))
                {
                    strMessage = DotNetNuke.Web.UI.Utilities.GetLocalizedString("AdminTransmissionLocalImageError_Resource.Text");
                }
                ExceptionMessage = string.Format(strMessage, allowedImageTypes, typeOfImage);
                return ExceptionMessage;
            }

            const string imagePath = "";
            IFolderInfo filderInfo;

            var defaultFolderMapping = FolderMappingController.Instance.GetDefaultFolderMapping(GetPortalId());
            // Target folder is the year followed by the month without zero padding, so all saves
            // in one month share a folder.
            string vFilder = DateTime.Now.Year + "" + DateTime.Now.Month;
            string vUseFilder = imagePath + vFilder;
            // The folder is created on demand under the portal's default folder mapping before it
            // is fetched.
            if (!FolderManager.Instance.FolderExists(GetPortalId(), vUseFilder))
            {
                FolderManager.Instance.AddFolder(defaultFolderMapping, vUseFilder);
            }
            filderInfo = FolderManager.Instance.GetFolder(GetPortalId(), vUseFilder);

            // This early desUrl is overwritten by file.RelativePath when AddFile succeeds; it
            // survives only if adding fails.
            if (FileManager.Instance.FileExists(filderInfo, imageNameAndExtension))
            {
                desUrl = vUseFilder + "//" + imageNameAndExtension;
            }

            try
            {
                // The final argument true makes AddFile overwrite a file of the same name.
                IFileInfo file = FileManager.Instance.AddFile(filderInfo, imageNameAndExtension, os, true);
                // Synchronizes the whole portal root recursively after every save, so the cost
                // grows with the portal's file count.
                FolderManager.Instance.Synchronize(GetPortalId(), PathUtils.Instance.GetRootFolderMapPath(GetPortalId()), true, true);
                desUrl = file.RelativePath;
                // Both ref parameters are replaced on success: the name becomes the file's URL,
                // and desUrl its relative path.
                imageNameAndExtension = FileManager.Instance.GetUrl(file);
            }
            catch (PermissionsNotMetException)
            {
                // Each known file-system failure maps to a localized message; other exceptions are
                // logged and given the generic message.
                ExceptionMessage = string.Format(Localization.GetString("AdminManagePermissionExceptionError"), filderInfo.FolderPath);
            }
            catch (NoSpaceAvailableException)
            {
                ExceptionMessage = string.Format(Localization.GetString("AdminManageSpaceExceptionError"), imageNameAndExtension);
            }
            catch (InvalidFileExtensionException)
            {
                ExceptionMessage = string.Format(Localization.GetString("AdminManageExceptionError"),
                                                 imageNameAndExtension, DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.ToDisplayString());
            }
            catch (Exception ex)
            {
                DnnLog.Error(ex);
                ExceptionMessage = string.Format(Localization.GetString("AdminManageExceptionError"), imageNameAndExtension);
            }

            // An empty message means success; ResizeImagesInHtml checks for exactly that.
            return ExceptionMessage;
        }

        /// <summary>
        /// 替换工具，不同类-API接口包装
        /// </summary>
        /// <param name="oldFileName"></param>
        /// <param name="maxHeight"></param>
        /// <param name="maxWidth"></param>
        /// <param name="destImageUrl"></param>
        /// <returns></returns>
        internal string ResizeImageFile(string oldFileName, int maxHeight, int maxWidth, string destImageUrl = "")
        {
            // The name may be a URL or a relative path; MapPath turns it into a physical path for
            // LittlePicture to read.
            string polygonUrl = PathUtils.Instance.MapPath(oldFileName);
            string strExt = System.IO.Path.GetExtension(oldFileName).Replace(".", "");

            // GetReducedImage receives the width first and the height second, the reverse of this
            // method's parameter order.
            LittlePicture littlePic = new LittlePicture(polygonUrl);
            System.Drawing.Image image = littlePic.GetReducedImage(maxWidth, maxHeight);

            using (MemoryStream ms = new MemoryStream())
            {
                string newFileName;
                if (destImageUrl.Length > 0)
                {
                    newFileName = destImageUrl;
                }
                else
                {
                    newFileName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString()
                        + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString()
                        + DateTime.Now.Millisecond.ToString() + "." + strExt;
                }
                // The output format follows the source extension via GetFileExtension, so a ".gif"
                // source is written as GIF.
                image.Save(ms, GetFileExtension(strExt));
                // The error message returned here is discarded; on success oldFileName becomes the
                // relative path of the new file.
                CopyToImageFM(ref newFileName, ms, ref oldFileName);
            }
            image.Dispose();
            // Returns the new relative path, or the original name if saving did not reach the
            // point where it is set.
            return oldFileName;
        }
        /// <summary>
        /// 根据文件后缀来获取对应的ImageFormat
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        private ImageFormat GetFileExtension(string extension)
        {
            // Matching is case-insensitive, so "JPG" and "jpg" both give Jpeg.
            extension = extension.ToLower();
            switch (extension)
            {
                case "jpg":

                    return ImageFormat.Jpeg;//jpg;
                case "jpeg":

                    return ImageFormat.Jpeg;
                case "gif":

                    return ImageFormat.Gif;
                case "bmp":

                    return ImageFormat.Bmp;
                case "png":

                    return ImageFormat.Png;
                default:

                    // Any unlisted extension, for example "tiff", is saved as JPEG.
                    return ImageFormat.Jpeg;//jpeg;
            }
        }

        /// <summary>
        /// 是否需要替换URL；
        /// </summary>
        /// <param name="imageURL"></param>
        /// <returns></returns>
        private bool isNeedReplaceImageURL(string imageURL, ref string imageName)
        {
            // Only absolute http/https addresses or values beginning with "fileticket=" are
            // candidates for download; everything else takes the local path below.
            if (imageURL.StartsWith("http://") || imageURL.StartsWith("https://") || imageURL.StartsWith("fileticket="))
            {
                bool isOK;
                try
                {
                    Uri url = new Uri(imageURL);
                    // Images already served from the portal's own alias host are not downloaded;
                    // imageName stays empty so the caller skips them.
                    if (url.Host == PortalSettings.Current.PortalAlias.HTTPAlias)
                    {
                        isOK = false;
                    }
                    else
                    { //外部URL，只有更新使用时间；不再这里替换URL

                        #region 本次查询缓存中，判断是否存在
                        // Case-insensitive lookup by source URL; a hit hands back the stored name
                        // and marks the entry as used.
                        foreach (ImageInfo image in GetImages())
                        {
                            if (imageURL.ToLower() == image.ImageUrl.ToLower())
                            {
                                imageName = image.ImageName;
                                image.UsedTimes = 1;
                                return false; //已经存在于集合中
                            }
                        } 
                        #endregion 本次查询缓存中，判断是否存在

                        // External URL not yet stored: the caller will download it and generate a
                        // new name.
                        isOK = true; //外部URL需要替换，转为成“站内”

                    }
                }
                catch
                {
                    // Any failure, including a value that cannot be parsed as an absolute Uri,
                    // leaves the URL untouched.
                    isOK = false;
                }
                return isOK;
            }

            // Local images can also trigger the one-time resize, using the same thresholds as
            // downloaded ones.
            if (GetUseLocalCopy() && GetResizedImagePath().Length == 0)
            {
                // The physical path is cut down to the part after the portal root folder, and
                // backslashes are turned into forward slashes to form the portal-relative path
                // that GetFile expects.
                IFileInfo file = FileManager.Instance.GetFile(GetPortalId(), PathUtils.Instance.MapPath(imageURL).Substring(PathUtils.Instance.GetRootFolderMapPath(GetPortalId()).Length).Replace('\\', '/'));
                if (file != null && file.Height >= clsCache.GetCacheSeconds() && file.Width >= clsCache.GetExpirySeconds())
                {
                    SetResizedImagePath(ResizeImageFile(imageURL, clsCache.GetCacheSeconds(), clsCache.GetExpirySeconds(), ""));
                }
            }

            // A local URL that equals a stored image name marks that entry as used; the comparison
            // is case-insensitive.
            foreach (ImageInfo image in GetImages())
            {
                if (imageURL.ToLower() == image.ImageName.ToLower())
                {
                    image.UsedTimes = 1;
                    break;
                }
            }
            // Local URLs always return false and leave imageName unchanged, so the caller skips
            // them.
            return false;
        }

        /// <summary>
        /// 下载外部图片
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        private byte[] DownloadImage(string imageUrl)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(imageUrl);
            // Redirects are followed, and the proxy bypasses local addresses using the process's
            // default credentials.
            request.AllowAutoRedirect = true;
            WebProxy proxy = new WebProxy();
            proxy.BypassProxyOnLocal = true;
            proxy.UseDefaultCredentials = true;
            request.Proxy = proxy;
            WebResponse response = request.GetResponse();
            using (Stream responseStream = response.GetResponseStream())
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The body is copied in 1024-byte chunks until Read returns 0, so the response
                    // length need not be known.
                    byte[] buffer = new byte[1024];
                    int count;
                    while ((count = responseStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        ms.Write(buffer, 0, count);
                    }
                    // An empty body yields an empty array, which the caller treats as nothing to
                    // save.
                    return ms.ToArray();
                }
            }
        }

        #endregion
        #region 获取/设置
        #region 附加信息
        /// <summary>
        /// Stores the caller's list itself, so entries added or marked here are visible to the
        /// caller; elements must be ImageInfo or the foreach loops throw InvalidCastException.
        /// </summary>
        public void SetImages(ArrayList images)
        {
            m_newAddImages = images;
        }

        public ArrayList GetImages()
        {
            // Created lazily so that lookups and Add never see null.
            if (m_newAddImages == null)
            {
                m_newAddImages = new ArrayList();
            }
            return m_newAddImages;
        }
        #endregion 附加信息
        #endregion
        #region 删除数据表记录
        public void DeleteImageFile(string filePath)
        {
            IFileInfo file = FileManager.Instance.GetFile(GetPortalId(), filePath);
            try
            {
                // Any exception from DeleteFile is caught and dropped, so the method returns
                // normally whether or not the file was removed.
                FileManager.Instance.DeleteFile(file);
            }
            catch (Exception)
            {

            }

        }
        #endregion 删除数据表记录

        #region 用户文件夹
        /// <summary>
        /// 获取用户的文件夹，不存在时创建并授予权限
        /// </summary>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        internal virtual IFolderInfo GetUserFolder(UserInfo userInfo)
        {
            IFolderManager folderManager = FolderManager.Instance;
            int portalId = userInfo.PortalID;
            FolderMappingInfo folderMapping = FolderMappingController.Instance.GetDefaultFolderMapping(portalId);
            // The path is built in three levels: the root element, the sub-folder element and the
            // user id, each created if missing.
            string rootElement = PathUtils.Instance.GetUserFolderPathElement(userInfo.UserID, PathUtils.UserFolderElement.Root);

            string folderPath = PathUtils.Instance.FormatFolderPath(string.Format("{0}", rootElement));
            if (!folderManager.FolderExists(portalId, folderPath))
            {
                folderManager.AddFolder(folderMapping, folderPath);
            }

            folderPath = PathUtils.Instance.FormatFolderPath(folderPath + PathUtils.Instance.GetUserFolderPathElement(userInfo.UserID, PathUtils.UserFolderElement.SubFolder));
            if (!folderManager.FolderExists(portalId, folderPath))
            {
                folderManager.AddFolder(folderMapping, folderPath);
            }

            folderPath = PathUtils.Instance.FormatFolderPath(folderPath + userInfo.UserID.ToString());
            if (!folderManager.FolderExists(portalId, folderPath))
            {
                folderManager.AddFolder(folderMapping, folderPath);
                // Permissions are granted only when the innermost folder is newly created; an
                // existing folder keeps its current permissions.
                IFolderInfo folder = folderManager.GetFolder(portalId, folderPath);

                foreach (PermissionInfo permission in PermissionController.GetPermissionsByFolder())
                {
                    // Each folder permission whose key matches one of the tested keys is granted
                    // to this user alone, with the role set to Null.NullInteger.
                    if (permission.PermissionKey.ToUpper() == "WRITE" || permission.PermissionKey.ToUpper() == "READ" || permission.PermissionKey.ToUpper() == "")
                    {
                        FolderPermissionInfo folderPermission = new FolderPermissionInfo(permission)
                        {
                            FolderID = folder.FolderID,
                            UserID = userInfo.UserID,
                            RoleID = Null.NullInteger,
                            AllowAccess = true
                        };
                        folder.FolderPermissions.Add(folderPermission);
                        if (permission.PermissionKey.ToUpper() == "READ")
                        {
                            // READ is also granted to all users, besides the user-specific entry.
                            folderManager.AddAllUserReadPermission(folder, permission);
                        }
                    }
                }

                // The added permissions are saved in a single call after the loop.
                FolderPermissionController.SaveFolderPermissions((FolderInfo)folder);
            }

            // Fetched again so the returned folder reflects any folder or permission changes just
            // made.
            return folderManager.GetFolder(portalId, folderPath);
        }
        #endregion 用户文件夹

        #region ILocalizable
        /// <summary>
        /// Used by CopyToImageFM for localized type errors, with a fallback to the shared resources
        /// when the lookup returns nothing.
        /// </summary>
        public string LocalResourceFile
        {
            get { return m_localResourceFile; }
            set { m_localResourceFile = value; }
        }

        public bool Localize
        {
            get { return m_bLocalization; }
            set { m_bLocalization = value; }
        }

        /// <summary>
        /// Empty: this control has no strings to localize on demand.
        /// </summary>
        public void LocalizeStrings()
        {
        }
        #endregion ILocalizable
    }
}
