/*
 * Wraps SharePoint client-object-model calls for the content manager: uploading, listing,
 * downloading, copying, renaming and recycling documents and folders, creating libraries, working
 * the recycle bin, and checking logins. Each public method opens its own ClientContext on the
 * given site URL, sets credentials through GetCredentials, queues operations and commits them with
 * ExecuteQuery, so no connection state is kept between calls. Listing methods run CAML queries
 * through the private Get overloads and map each ListItem to ArchiveInfo, resolving the item's
 * folder to a CategoryInfo from CategoryController. Library and folder creation and rename return
 * CategoryInfo objects whose SharePointLibraryPath equals ServerRelativeUrl for a library root,
 * which is the test GetRootCategory uses when it walks up parent categories.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Security;
using Microsoft.SharePoint.Client;
using DotNetNuke.Instrumentation;
using DotNetNuke.Entities.Tabs;
using CategoryData;
namespace GalvaRio.ContentManager.Components.Business
{
	public class SharePointController
	{
		public void RegenerateAllCategoriesForLibrary(string LibraryPath)
		{
		}

		// 删除文档库
		public string RecycleDocumentLibrary(string siteUrl, string DocumentLibraryName, string SPUserName, string SPPassword)
		{
			// The library is looked up by display title, so a title that matches no list fails
			// only when ExecuteQuery runs; the method returns an empty string whenever it does not
			// throw.
			using (ClientContext context = new ClientContext(siteUrl))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				Web web = context.Web;
				List library = web.Lists.GetByTitle(DocumentLibraryName);
				library.Recycle();

				context.ExecuteQuery();
				context.Dispose();
				return "";
			}
		}

		/// <summary>
		/// Maps only ID, LinkFilename and Created, so those fields must be present in the item's
		/// FieldValues, which GetArchiveByFileName and GetArchive supply by loading the item first.
		/// </summary>
		private ArchiveInfo GetArchiveInfo(ListItem li)
		{
			ArchiveInfo ar = new ArchiveInfo();
			ar.ArcId = Convert.ToInt32(li.FieldValues["ID"]);
			ar.Title = li.FieldValues["LinkFilename"].ToString();
			ar.CreateOnDate = Convert.ToDateTime(li.FieldValues["Created"]);
			return ar;
		}

		// 上传文件
		public string UploadFileToDocumntLibrary(string siteUrl, string siteSubUrl, string documentListName, string documentListURL, string documentName, byte[] documentStream, string SPUserName, string SPPassword)
		{
			// The context is opened on the sub-site URL while the file URL is built from the
			// separate siteUrl, e.g. "/sites/a" + "/Docs" + "/" + "x.pdf" gives
			// "/sites/a/Docs/x.pdf".
			using (ClientContext context = new ClientContext(siteSubUrl))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				List documents = context.Web.Lists.GetByTitle(documentListName);
				FileCreationInformation newFile = new FileCreationInformation();
				newFile.Content = documentStream;
				// Overwrite is set, so an existing file at the same URL is replaced instead of
				// making the upload fail.
				newFile.Overwrite = true;
				newFile.Url = siteUrl + documentListURL + "/" + documentName;
				Microsoft.SharePoint.Client.File uploadFile = documents.RootFolder.Files.Add(newFile);


				// The list-item update is queued with the file add, so both go to the server in
				// the single ExecuteQuery round trip that follows.
				uploadFile.ListItemAllFields.Update();
				context.ExecuteQuery();

			}

			return "";
		}

		// 获取文件列表
		public List<ArchiveInfo> GetFileCollection(string siteURL, string documentListName, string FolderServerRelativeUrl, CategoryInfo Category, string SPUserName, string SPPassword, ref string pageInfo, ref int TotalRecords, int PageSize)
		{
			ArchiveInfo ar;
			CategoryInfo catInfo;
			// Get fills pageInfo with the position token for the next page (empty after the last
			// page) and TotalRecords with the count of all files under the folder.
			ListItemCollection col = Get(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword, ref pageInfo, ref TotalRecords, PageSize);
			List<ArchiveInfo> arlist = new List<ArchiveInfo>();
			List<CategoryInfo> catList = null;


			// Unlike the other overload, this one maps every returned row, since Get already
			// limited the query to one page of PageSize rows.
			foreach (ListItem li in col)
			{
				ar = new ArchiveInfo();

				string strTitle = "";
				// A null Title falls back to the file name without its last extension, e.g.
				// "report.v2.docx" gives "report.v2"; a name with no dot is kept whole.
				if (li.FieldValues["Title"] != null)
				{
					strTitle = li.FieldValues["Title"].ToString();
				}
				else
				{
					strTitle = li.FieldValues["LinkFilename"].ToString();
					int dotIndex = strTitle.LastIndexOf('.');
					if (dotIndex > -1)
					{
						strTitle = strTitle.Substring(0, dotIndex);
					}
				}
				ar.Title = strTitle;
				ar.ShortTitle = strTitle;

				// Items directly in the requested category's folder reuse Category; items in
				// subfolders need a lookup by folder URL.
				if (li.FieldValues["FileDirRef"].ToString() == Category.ServerRelativeUrl)
				{
					ar.CategoryId = Category.CategoryID;
					ar.CategoryName = Category.CategoryName;
				}
				else
				{
					// The portal's category list is fetched only once, on the first item found
					// outside the category folder, and reused for the rest of the loop.
					if (catList == null)
					{
						catList = CategoryController.GetCategories(Category.PortalID, "");
					}
					// When no category has a matching ServerRelativeUrl, the item is attributed to
					// the requested Category rather than left without one.
					catInfo = catList.Where(item => item.ServerRelativeUrl == li.FieldValues["FileDirRef"].ToString()).FirstOrDefault() ?? Category;
					ar.CategoryId = catInfo.CategoryID;

					ar.CategoryName = catInfo.CategoryName;
				}

				ar.ArcId = Convert.ToInt32(li.FieldValues["ID"]);

				ar.ContentTypeId = Category.ContentTypeId;

				ar.AddedDate = (DateTime)li.FieldValues["Created"];

				ar.ModifyOnDate = (DateTime)li.FieldValues["Modified"];

				// Author is the creator field here, while the paged overload reports Editor, the
				// last modifier.
				ar.Author = ((FieldUserValue)li.FieldValues["Author"]).LookupValue;

				arlist.Add(ar);
			}

			return arlist;
		}

		// 获取文件列表
		public List<ArchiveInfo> GetFileCollection(string siteURL, string documentListName, string LibraryServerRelativeUrl, string FolderServerRelativeUrl, CategoryInfo Category, string SPUserName, string SPPassword, int CurrentPage, int PageSize, ref int TotalRecords)
		{
			ArchiveInfo ar;
			CategoryInfo catInfo;
			// Mode 0 fetches every row up to the end of the requested page, e.g. CurrentPage 3
			// with PageSize 10 loads 30 rows; the TotalRecords it sets is replaced just below.
			ListItemCollection col = Get(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword, 0, CurrentPage, PageSize, ref TotalRecords);
			// For a subfolder, the total is the sum of per-folder file counts from DeleteCount;
			// for the library root, the folder rows returned by mode 1 are subtracted from the
			// RecursiveAll count, which holds files and folders together.
			if (LibraryServerRelativeUrl != FolderServerRelativeUrl)
			{
				TotalRecords = DeleteCount(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword);
			}
			else
			{
				ListItemCollection col1 = Get(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword, 1, 1, 10000, ref TotalRecords);
				TotalRecords = TotalRecords - col1.Count;
			}


			List<ArchiveInfo> arlist = new List<ArchiveInfo>();
			List<CategoryInfo> catList = null;
			// Skips the rows of earlier pages, so with CurrentPage 3 and PageSize 10 the loop
			// reads indexes 20 through 29; if fewer rows came back, the loop reads fewer or none.
			for (int i = (CurrentPage - 1) * PageSize; i < col.Count; i++)
			{
				ListItem li = col[i];
				ar = new ArchiveInfo();

				string strTitle = "";
				if (li.FieldValues["Title"] != null)
				{
					strTitle = li.FieldValues["Title"].ToString();
				}
				else
				{
					strTitle = li.FieldValues["LinkFilename"].ToString();
					int dotIndex = strTitle.LastIndexOf('.');
					if (dotIndex > -1)
					{
						strTitle = strTitle.Substring(0, dotIndex);
					}
				}
				// Title keeps the full file name with extension, while ShortTitle gets the Title
				// field or the stripped file name computed above.
				ar.Title = li.FieldValues["LinkFilename"].ToString();
				ar.ShortTitle = strTitle;

				if (li.FieldValues["FileDirRef"].ToString() == Category.ServerRelativeUrl)
				{
					ar.CategoryId = Category.CategoryID;
					ar.CategoryName = Category.CategoryName;
				}
				else
				{
					if (catList == null)
					{
						catList = CategoryController.GetCategories(Category.PortalID, "");
					}
					catInfo = catList.Where(item => item.ServerRelativeUrl == li.FieldValues["FileDirRef"].ToString()).FirstOrDefault() ?? Category;
					ar.CategoryId = catInfo.CategoryID;
					ar.CategoryName = catInfo.CategoryName;
				}
				ar.ArcId = Convert.ToInt32(li.FieldValues["ID"]);
				ar.ContentTypeId = Category.ContentTypeId;
				ar.AddedDate = (DateTime)li.FieldValues["Created"];
				ar.ModifyOnDate = (DateTime)li.FieldValues["Modified"];

				ar.Author = ((FieldUserValue)li.FieldValues["Editor"]).LookupValue;

				// FileRef is the server-relative URL that DownloadDocument and
				// DownloadDocumentStream later match through GetListItem.
				ar.PermaLink = li.FieldValues["FileRef"].ToString();
				arlist.Add(ar);
			}

			return arlist;
		}

		/// <summary>
		/// Counts files in a folder and all its subfolders by summing the "TotalRecords" value that
		/// mode 1 of Get writes onto each matched folder item; the TotalRecords that Get sets is
		/// discarded.
		/// </summary>
		private int DeleteCount(string siteURL, string documentListName, string FolderServerRelativeUrl, string SPUserName, string SPPassword)
		{
			int TotalRecords = 0;
			// The page arguments 1 and 10000 are ignored by mode 1, whose query has no row limit.
			ListItemCollection col1 = Get(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword, 1, 1, 10000, ref TotalRecords);
			TotalRecords = 0;
			for (int i = 0; i < col1.Count; i++)
			{
				ListItem li1 = col1[i];
				TotalRecords = TotalRecords + Convert.ToInt32(li1.FieldValues["TotalRecords"]);
			}

			return TotalRecords;
		}

		// 下载文件
		public byte[] DownloadDocument(string siteURL, string documentListName, string documentId, out string fileName, string SPUserName, string SPPassword)
		{
			fileName = "";

			// GetListItem matches documentId against FileRef, so callers pass the document's
			// server-relative URL rather than its numeric ID.
			ListItem documentToDownload = GetListItem(siteURL, documentListName, documentId, SPUserName, SPPassword);
			// The loop body returns on its first pass, so it runs at most once and a null item
			// falls through to return null.
			while (documentToDownload != null)
			{
				fileName = documentToDownload.FieldValues["LinkFilename"].ToString();
				using (ClientContext context = new ClientContext(siteURL))
				{
					context.Credentials = GetCredentials(SPUserName, SPPassword);

					FileInformation readFile = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, documentToDownload["FileRef"].ToString());
					Stream readStream = readFile.Stream;
					// A buffer size of 0 makes StreamToByte start from its 32 KB default.
					var bytes = StreamToByte(readStream, 0);
					return bytes;
				}
			}
			return null;
		}

		public Stream DownloadDocumentStream(string siteURL, string documentListName, string documentId, string SPUserName, string SPPassword)
		{
			// Same lookup as DownloadDocument, but the open stream is handed back to the caller to
			// read and close instead of being copied into an array.
			ListItem documentToDownload = GetListItem(siteURL, documentListName, documentId, SPUserName, SPPassword);
			while (documentToDownload != null)
			{
				using (ClientContext context = new ClientContext(siteURL))
				{
					context.Credentials = GetCredentials(SPUserName, SPPassword);
					FileInformation readFile = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, documentToDownload["FileRef"].ToString());
					Stream readStream = readFile.Stream;
					return readStream;
				}
			}
			return null;
		}

		// 获得文件信息
		private ListItem GetListItem(string siteURL, string documentListName, string documentId, string SPUserName, string SPPassword)
		{
			// Queries FileRef for an exact match with a row limit of 1; an item is returned only
			// when exactly one row comes back, otherwise null.
			ListItemCollection coll = Get(siteURL, documentListName, "FileRef", documentId, "", 1, SPUserName, SPPassword);
			if ((coll != null) && (coll.Count == 1))
			{
				return coll[0];
			}
			return null;
		}

		// 获得NetworkCredential
		private ICredentials GetCredentials(string username = "", string password = "")
		{
			if (username.Length > 0)
			{
				string domain;
				int index;

				index = username.IndexOf("\\");
				if (index > -1)
				{
					domain = username.Substring(0, index);
					username = username.Substring(index + 1);
				}
				else
				{
					domain = "";
				}

				return new System.Net.NetworkCredential(username, password, domain);
			}
			else return System.Net.CredentialCache.DefaultCredentials;
		}

		// 转换文件流
		private byte[] StreamToByte(Stream input, int BUFFER)
		{
			byte[] file = null;
			// Any size below 1 selects 32 KB, which is what every caller here gets by passing 0.
			if (BUFFER < 1) BUFFER = 32 * 1024;

			byte[] bytes = new byte[BUFFER];
			int len;
			int n = 0;

			// Reads into the unfilled tail of the buffer until the stream reports no more data.
			while ((len = input.Read(bytes, n, bytes.Length - n)) > 0)
			{
				n += len;
				// When the buffer is exactly full, one extra byte is read to tell end of stream
				// apart from more data: a stream of exactly 32768 bytes returns the buffer itself
				// without a copy.
				if (n == bytes.Length)
				{
					int next = input.ReadByte();
					if (next == -1)
					{
						return bytes;
					}

					// Doubles the buffer and stores the probed byte, e.g. a 40000-byte stream
					// fills 32768, grows to 65536 with n at 32769, then reads the remaining 7231
					// bytes.
					byte[] newBytes = new byte[bytes.Length * 2];
					Array.Copy(bytes, newBytes, bytes.Length);
					newBytes[n++] = (byte)next;
					bytes = newBytes;
				}
			}
			// Trims the result to the bytes actually read, so the 40000-byte example returns an
			// array of exactly 40000.
			file = new byte[n];
			Array.Copy(bytes, file, n);
			return file;
		}

		// 转换字节
		internal byte[] ReadFileBytes(string path)
		{
			FileStream fs = null;
			byte[] dataSave = new byte[0];
			try
			{
				// Any failure opening or reading the file is swallowed and an empty array is
				// returned, so callers cannot tell a missing file from an empty one.
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				br.BaseStream.Seek(0, SeekOrigin.Begin);
				// The length is cast to int, so the whole file is read in one call into a single
				// array.
				dataSave = br.ReadBytes((int)br.BaseStream.Length);
				return dataSave;
			}
			catch
			{
				return dataSave;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

		}

		// 查询文档: 文件夹下的文件, 按页 (ListItemCollectionPosition)
		private ListItemCollection Get(string siteURL, string documentListName, string FolderServerRelativeUrl, string SPUserName, string SPPassword, ref string pageInfo, ref int TotalRecords, int PageSize)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				List list = context.Web.Lists.GetByTitle(documentListName);
				CamlQuery query = new CamlQuery();
				// Recursive scope returns files from all subfolders but not the folder rows
				// themselves, and RowLimit caps this page at PageSize.
				query.ViewXml = "<View Scope='Recursive'><RowLimit>" + PageSize + "</RowLimit></View>";
				query.FolderServerRelativeUrl = FolderServerRelativeUrl;
				// An empty pageInfo starts from the first page; a token from a previous call
				// resumes after the last row of that page.
				if (!string.IsNullOrEmpty(pageInfo))
				{
					query.ListItemCollectionPosition = new ListItemCollectionPosition();
					query.ListItemCollectionPosition.PagingInfo = pageInfo;
				}
				CamlQuery allQuery = new CamlQuery();
				allQuery.ViewXml = "<View Scope='Recursive'/>";
				allQuery.FolderServerRelativeUrl = FolderServerRelativeUrl;
				// The paged query and the unpaged count query are both loaded and sent in one
				// ExecuteQuery round trip.
				ListItemCollection col = list.GetItems(query);
				ListItemCollection all = list.GetItems(allQuery);
				context.Load(col);
				context.Load(all);
				context.ExecuteQuery();
				// A null position means the last page has been reached, which is reported back as
				// an empty string.
				pageInfo = col.ListItemCollectionPosition == null ? "" : col.ListItemCollectionPosition.PagingInfo;
				TotalRecords = all.Count;
				return col;
			}
		}

		// 查询文档: mode 0 = 文件夹及子文件夹下的文件 (到第 CurrentPage 页为止); mode 1 = 该文件夹及其子文件夹, "TotalRecords" 为各自的文件数
		private ListItemCollection Get(string siteURL, string documentListName, string FolderServerRelativeUrl, string SPUserName, string SPPassword, int mode, int CurrentPage, int PageSize, ref int TotalRecords)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				List list = context.Web.Lists.GetByTitle(documentListName);
				CamlQuery allQuery = new CamlQuery();
				// RecursiveAll counts both files and folders under the folder, and this count
				// becomes TotalRecords in both modes.
				allQuery.ViewXml = "<View Scope='RecursiveAll'/>";
				allQuery.FolderServerRelativeUrl = FolderServerRelativeUrl;
				CamlQuery query = new CamlQuery();
				if (mode == 0)
				{
					// The row limit grows with the page number, so later pages download all rows
					// before them and the caller skips those.
					query.ViewXml = "<View Scope='Recursive'><RowLimit>" + (CurrentPage * PageSize) + "</RowLimit></View>";
					query.FolderServerRelativeUrl = FolderServerRelativeUrl;
				}
				else
				{
					// Escaped so that characters such as "&" or "<" in the path cannot break the
					// CAML XML.
					string folder = SecurityElement.Escape(FolderServerRelativeUrl);
					// Matches folder rows (FSObjType 1) whose FileRef is the folder itself or lies
					// under it; the trailing "/" keeps a sibling such as "/Docs/A2" from matching
					// "/Docs/A".
					query.ViewXml = "<View Scope='RecursiveAll'><Query><Where><And><Eq><FieldRef Name='FSObjType'/><Value Type='Integer'>1</Value></Eq>"
						+ "<Or><Eq><FieldRef Name='FileRef'/><Value Type='Text'>" + folder + "</Value></Eq><BeginsWith><FieldRef Name='FileRef'/><Value Type='Text'>" + folder + "/</Value></BeginsWith></Or>"
						+ "</And></Where></Query></View>";
				}
				ListItemCollection all = list.GetItems(allQuery);
				ListItemCollection col = list.GetItems(query);
				context.Load(all);
				context.Load(col);
				context.ExecuteQuery();
				TotalRecords = all.Count;
				if (mode == 1)
				{
					foreach (ListItem folder in col)
					{
						// Each folder gets the number of files (FSObjType 0) whose parent path
						// equals its own FileRef, i.e. direct children only; deeper files are
						// counted on their own folder rows.
						folder["TotalRecords"] = all.Count(li => Convert.ToInt32(li["FSObjType"]) == 0 && li["FileDirRef"].ToString() == folder["FileRef"].ToString());
					}
				}
				return col;
			}
		}

		// 按字段值查询文档
		private ListItemCollection Get(string siteURL, string documentListName, string fieldName, string fieldValue, string fieldType, int rowLimit, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				List list = context.Web.Lists.GetByTitle(documentListName);
				CamlQuery query = new CamlQuery();
				// An empty fieldType defaults the value type to Text, and the value is XML-escaped
				// before it is placed in the query.
				query.ViewXml = "<View Scope='RecursiveAll'><Query><Where><Eq><FieldRef Name='" + fieldName + "'/><Value Type='" + (fieldType.Length > 0 ? fieldType : "Text") + "'>"
					+ SecurityElement.Escape(fieldValue) + "</Value></Eq></Where></Query><RowLimit>" + rowLimit + "</RowLimit></View>";
				ListItemCollection col = list.GetItems(query);
				context.Load(col);
				context.ExecuteQuery();
				return col;
			}
		}

		// 回收站
		public List<SharePointRecycleItemInfo> GetRecycleBinItems(string siteURL, string SPUserName, string SPPassword)
		{
			List<SharePointRecycleItemInfo> items = new List<SharePointRecycleItemInfo>();
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				RecycleBinItemCollection recycleBin = context.Web.RecycleBin;
				context.Load(recycleBin);
				context.ExecuteQuery();
				foreach (RecycleBinItem item in recycleBin)
				{
					SharePointRecycleItemInfo info = new SharePointRecycleItemInfo();
					info.ItemID = item.Id;
					info.ItemSite = siteURL;
					info.ItemType = item.ItemType;
					info.ItemTitle = item.Title;
					info.LeafName = item.LeafName;
					// The extension is stored lower-case without its dot, e.g. "Plan.DOCX" gives
					// "docx", and a name without extension gives an empty string.
					info.ExtensionName = Path.GetExtension(item.LeafName).TrimStart('.').ToLower();
					info.ItemLocation = item.DirName;
					info.DeletedDate = item.DeletedDate;
					items.Add(info);
				}
			}
			return items;
		}

		public void RestoreRecycledItem(string itemId, string siteURL, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				// itemId must be a GUID string; anything else throws in the Guid constructor
				// before any request is sent.
				context.Web.RecycleBin.GetById(new Guid(itemId)).Restore();
				context.ExecuteQuery();
			}
		}

		public void DeleteRecycledItem(string itemId, string siteURL, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				// DeleteObject removes the item from the recycle bin for good, unlike Restore
				// above.
				context.Web.RecycleBin.GetById(new Guid(itemId)).DeleteObject();
				context.ExecuteQuery();
			}
		}

		// 删除文档 (放入回收站)
		public void RecycleFileFromDocumentLibrary(string siteURL, string listId, string documentId, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				// The list is found by its GUID and the document by its integer item ID, so both
				// strings must parse or the call throws before reaching the server.
				context.Web.Lists.GetById(new Guid(listId)).GetItemById(Convert.ToInt32(documentId)).Recycle();
				context.ExecuteQuery();
			}
		}

		// 删除文件夹 (放入回收站)
		public void RecycleFolderUnderLibrary(string siteURL, string listId, string FolderServerRelativeUrl, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				// The folder is located by its server-relative URL alone and moved to the recycle
				// bin together with its contents.
				context.Web.GetFolderByServerRelativeUrl(FolderServerRelativeUrl).Recycle();
				context.ExecuteQuery();
			}
		}

		// 登录
		public bool LoginToSPSite(string siteURL, string SPUserName, string SPPassword, ref string message)
		{
			// Any exception, including bad credentials or an unreachable URL, is turned into false
			// with its message placed in message.
			try
			{
				using (ClientContext context = new ClientContext(siteURL))
				{
					context.Credentials = GetCredentials(SPUserName, SPPassword);
					// Loading the Web object forces a real authenticated round trip, which is what
					// makes this a login check.
					context.Load(context.Web);
					context.ExecuteQuery();
					return true;
				}
			}
			catch (Exception ex)
			{
				message = ex.Message;
				return false;
			}
		}

		// 站点下的子站点: Text = 子站点地址, Value = 子站点ID| (子站点的分类没有文档库路径)
		public List<System.Web.UI.WebControls.ListItem> GetTopSite(string siteURL, string SPUserName, string SPPassword, ref string spId)
		{
			List<System.Web.UI.WebControls.ListItem> subSites = new List<System.Web.UI.WebControls.ListItem>();
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				Web web = context.Web;
				WebCollection webs = web.Webs;
				// The site and its sub-site collection are loaded together in one round trip,
				// after which spId receives the site's own ID.
				context.Load(web);
				context.Load(webs);
				context.ExecuteQuery();
				spId = web.Id.ToString();
				foreach (Web subWeb in webs)
				{
					subSites.Add(new System.Web.UI.WebControls.ListItem(subWeb.Url, subWeb.Id + "|"));
				}
			}
			return subSites;
		}

		// 文档库信息 (含内容类型)
		public List GetDocumentLibraryInfo(string siteURL, string subSiteURL, string listId, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(subSiteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				List list = context.Web.Lists.GetById(new Guid(listId));
				context.Load(list);
				// The content types are loaded in the same round trip as the list, so callers can
				// read them from the returned List.
				context.Load(list.ContentTypes);
				context.ExecuteQuery();
				return list;
			}
		}

		// 复制文档 (按ID) 到目标文件夹
		public void CopyDocuments(string srcSiteURL, string dstSiteURL, string srcListName, string dstListName, string dstFolderServerRelativeUrl, string[] documentIds, string[] otherDocumentIds, string SPUserName, string SPPassword)
		{
			using (ClientContext srcContext = new ClientContext(srcSiteURL))
			using (ClientContext dstContext = new ClientContext(dstSiteURL))
			{
				srcContext.Credentials = GetCredentials(SPUserName, SPPassword);
				// The destination context reuses the source credentials, so both sites are
				// accessed as the same user.
				dstContext.Credentials = srcContext.Credentials;
				List srcList = srcContext.Web.Lists.GetByTitle(srcListName);
				List<ListItem> items = new List<ListItem>();
				// Both ID arrays are merged, trimmed, emptied of blanks and deduplicated, e.g. {"
				// 3","5"} and {"3",""} give 3 and 5, so each item is copied once.
				foreach (string id in documentIds.Concat(otherDocumentIds).Select(id => id.Trim()).Where(id => id.Length > 0).Distinct())
				{
					ListItem item = srcList.GetItemById(Convert.ToInt32(id));
					srcContext.Load(item);
					items.Add(item);
				}
				// All source items are loaded in a single round trip before any copying starts,
				// because CopyItem reads their fields.
				srcContext.ExecuteQuery();
				dstContext.Load(dstContext.Web.Lists.GetByTitle(dstListName));
				foreach (ListItem item in items)
				{
					CopyItem(srcContext, srcList, item, dstContext, dstFolderServerRelativeUrl);
				}
				// Folder creations and file adds queued by CopyItem reach the destination only
				// here, in the order they were queued.
				dstContext.ExecuteQuery();
			}
		}

		private void CopyItem(ClientContext srcContext, List srcList, ListItem item, ClientContext dstContext, string dstFolderServerRelativeUrl)
		{
			string name = item["FileLeafRef"].ToString();
			Folder dstFolder = dstContext.Web.GetFolderByServerRelativeUrl(dstFolderServerRelativeUrl);
			// A folder row is recreated in the destination and its contents copied by recursion;
			// any other row is treated as a file.
			if (Convert.ToInt32(item["FSObjType"]) == 1)
			{
				dstFolder.Folders.Add(dstFolderServerRelativeUrl + "/" + name);
				CamlQuery query = new CamlQuery();
				// A view without a recursive scope returns only the folder's direct children, so
				// deeper levels are handled by the recursive calls.
				query.ViewXml = "<View/>";
				query.FolderServerRelativeUrl = item["FileRef"].ToString();
				ListItemCollection children = srcList.GetItems(query);
				srcContext.Load(children);
				// Each source folder costs its own round trip to list its children, while
				// destination changes stay queued until CopyDocuments commits them.
				srcContext.ExecuteQuery();
				foreach (ListItem child in children)
				{
					CopyItem(srcContext, srcList, child, dstContext, dstFolderServerRelativeUrl + "/" + name);
				}
			}
			else
			{
				FileCreationInformation newFile = new FileCreationInformation();
				// File content is downloaded at once through OpenBinaryDirect and buffered in
				// memory, so each file is fully read before its add is queued.
				newFile.Content = StreamToByte(Microsoft.SharePoint.Client.File.OpenBinaryDirect(srcContext, item["FileRef"].ToString()).Stream, 0);
				newFile.Overwrite = true;
				newFile.Url = dstFolderServerRelativeUrl + "/" + name;
				dstFolder.Files.Add(newFile);
			}
		}

		// 由内容类型的模板新建文档 (名称 = 内容类型名 + 模板扩展名)
		public void CreateDocumentFromTemplate(string siteURL, string templateUrl, string FolderServerRelativeUrl, string documentName, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				FileCreationInformation newFile = new FileCreationInformation();
				newFile.Content = StreamToByte(Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, templateUrl).Stream, 0);
				// The new name takes the template's extension, e.g. template ".../memo.dotx" with
				// documentName "Memo" gives "Memo.dotx"; Overwrite is left false, so an existing
				// file with that name is not replaced.
				newFile.Url = FolderServerRelativeUrl + "/" + documentName + Path.GetExtension(templateUrl);
				context.Web.GetFolderByServerRelativeUrl(FolderServerRelativeUrl).Files.Add(newFile);
				context.ExecuteQuery();
			}
		}

		// 按文件名查找文档
		public ArchiveInfo GetArchiveByFileName(string siteURL, string listId, string fileName, string FolderServerRelativeUrl, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				CamlQuery query = new CamlQuery();
				// FileLeafRef is compared as a File value with a row limit of 1, and without a
				// recursive scope only files directly in FolderServerRelativeUrl are searched.
				query.ViewXml = "<View><Query><Where><Eq><FieldRef Name='FileLeafRef'/><Value Type='File'>" + SecurityElement.Escape(fileName) + "</Value></Eq></Where></Query><RowLimit>1</RowLimit></View>";
				query.FolderServerRelativeUrl = FolderServerRelativeUrl;
				ListItemCollection col = context.Web.Lists.GetById(new Guid(listId)).GetItems(query);
				context.Load(col);
				context.ExecuteQuery();
				return col.Count == 0 ? null : GetArchiveInfo(col[0]);
			}
		}

		public ArchiveInfo GetArchive(string siteURL, string listId, int documentId, string FolderServerRelativeUrl, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				// The item is fetched by list GUID and integer ID and mapped through
				// GetArchiveInfo.
				ListItem item = context.Web.Lists.GetById(new Guid(listId)).GetItemById(documentId);
				context.Load(item);
				context.ExecuteQuery();
				return GetArchiveInfo(item);
			}
		}

		// 重命名文档
		public void ChangeFileName(string siteURL, string listId, int documentId, string fileName, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				ListItem item = context.Web.Lists.GetById(new Guid(listId)).GetItemById(documentId);
				// Setting FileLeafRef renames the file in place; the item keeps its ID.
				item["FileLeafRef"] = fileName;
				item.Update();
				context.ExecuteQuery();
			}
		}

		// 新建文档库
		public CategoryInfo CreateDocumentLibrary(string siteURL, string DocumentLibraryName, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				ListCreationInformation creation = new ListCreationInformation();
				creation.Title = DocumentLibraryName;
				// The list is created from the document-library template, and its root folder is
				// loaded in the same round trip to learn its URL.
				creation.TemplateType = (int)ListTemplateType.DocumentLibrary;
				List list = context.Web.Lists.Add(creation);
				Folder root = list.RootFolder;
				context.Load(list);
				context.Load(root);
				context.ExecuteQuery();
				CategoryInfo catInfo = new CategoryInfo();
				catInfo.CategoryName = list.Title;
				catInfo.SharePointSubSite = siteURL;
				// Library path and ServerRelativeUrl are set to the same root URL, which is how
				// GetRootCategory recognises a library-level category.
				catInfo.SharePointLibraryPath = root.ServerRelativeUrl;
				catInfo.ServerRelativeUrl = root.ServerRelativeUrl;
				catInfo.SPId = list.Id.ToString();
				return catInfo;
			}
		}

		// 新建文件夹 (path 相对于文档库)
		public CategoryInfo AddNewFolder(string siteURL, Guid listId, string path, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteURL))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				Folder root = context.Web.Lists.GetById(listId).RootFolder;
				// The root folder is loaded first because its URL is needed to build the new
				// folder's path, hence two round trips.
				context.Load(root);
				context.ExecuteQuery();
				// path is appended to the library root, e.g. root "/sites/a/Docs" with path "x"
				// gives "/sites/a/Docs/x".
				Folder folder = root.Folders.Add(root.ServerRelativeUrl + "/" + path);
				context.Load(folder);
				context.ExecuteQuery();
				CategoryInfo catInfo = new CategoryInfo();
				catInfo.CategoryName = folder.Name;
				catInfo.SharePointSubSite = siteURL;
				catInfo.SharePointLibraryPath = root.ServerRelativeUrl;
				catInfo.ServerRelativeUrl = folder.ServerRelativeUrl;
				catInfo.SPId = folder.UniqueId.ToString();
				return catInfo;
			}
		}

		// 重命名文档库或文件夹; 失败返回 null
		public CategoryInfo CloneSPWeb(string siteURL, string listId, string FolderServerRelativeUrl, string newName, string SPUserName, string SPPassword)
		{
			// Any failure during the rename is swallowed and reported as null.
			try
			{
				using (ClientContext context = new ClientContext(siteURL))
				{
					context.Credentials = GetCredentials(SPUserName, SPPassword);
					List list = context.Web.Lists.GetById(new Guid(listId));
					Folder root = list.RootFolder;
					context.Load(list);
					context.Load(root);
					context.ExecuteQuery();
					CategoryInfo catInfo = new CategoryInfo();
					catInfo.CategoryName = newName;
					catInfo.SharePointSubSite = siteURL;
					catInfo.SharePointLibraryPath = root.ServerRelativeUrl;
					// Renaming the library root changes only the list title, so its root URL and
					// the returned ServerRelativeUrl stay the same.
					if (FolderServerRelativeUrl == root.ServerRelativeUrl)
					{
						list.Title = newName;
						list.Update();
						context.ExecuteQuery();
						catInfo.SPId = list.Id.ToString();
						catInfo.ServerRelativeUrl = root.ServerRelativeUrl;
					}
					else
					{
						ListItem folderItem = context.Web.GetFolderByServerRelativeUrl(FolderServerRelativeUrl).ListItemAllFields;
						folderItem["FileLeafRef"] = newName;
						folderItem.Update();
						context.ExecuteQuery();
						// After the rename the folder is fetched again at its new path, built from
						// the parent path plus newName, e.g. "/sites/a/Docs/Old" becomes
						// "/sites/a/Docs/New".
						Folder folder = context.Web.GetFolderByServerRelativeUrl(FolderServerRelativeUrl.Substring(0, FolderServerRelativeUrl.LastIndexOf('/') + 1) + newName);
						context.Load(folder);
						context.ExecuteQuery();
						catInfo.SPId = folder.UniqueId.ToString();
						catInfo.ServerRelativeUrl = folder.ServerRelativeUrl;
					}
					return catInfo;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		// 补全文件夹的 SharePoint 信息 (取自所属文档库)
		internal static void CheckAndFillSharePointInfo(CategoryInfo catInfo)
		{
			// Only empty site, sub-site and library-path fields are copied from the root category;
			// values already set are kept.
			CategoryInfo rootCatInfo = GetRootCategory(catInfo);
			if (string.IsNullOrEmpty(catInfo.SharePointSite)) catInfo.SharePointSite = rootCatInfo.SharePointSite;
			if (string.IsNullOrEmpty(catInfo.SharePointSubSite)) catInfo.SharePointSubSite = rootCatInfo.SharePointSubSite;
			if (string.IsNullOrEmpty(catInfo.SharePointLibraryPath)) catInfo.SharePointLibraryPath = rootCatInfo.SharePointLibraryPath;
		}

		internal static CategoryInfo GetRootCategory(CategoryInfo catInfo)
		{
			// A category whose ServerRelativeUrl equals its library path is itself a library root
			// and is returned without any lookup.
			if (catInfo.ServerRelativeUrl == catInfo.SharePointLibraryPath)
			{
				return catInfo;
			}
			CategoryController catCtr = new CategoryController();
			CategoryInfo rootCatInfo = catCtr.GetCategory(catInfo.ParentId, catInfo.PortalID, false, catInfo.CultureCode);
			// Walks up ParentId one category at a time until it reaches one whose library path
			// equals its own URL, i.e. the library root.
			while (rootCatInfo.SharePointLibraryPath != rootCatInfo.ServerRelativeUrl)
			{
				rootCatInfo = catCtr.GetCategory(rootCatInfo.ParentId, catInfo.PortalID, false, catInfo.CultureCode);
			}
			return rootCatInfo;
		}
	}
}
