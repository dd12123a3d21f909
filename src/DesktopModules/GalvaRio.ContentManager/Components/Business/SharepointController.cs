using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Linq;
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

		private ArchiveInfo GetArchiveInfo(ListItem li)
		{
			ArchiveInfo ar = new ArchiveInfo();
			ar.ArcId = Convert.ToInt32(li.FieldValues["ID"]);
			ar.Title = li.FieldValues["Title"].ToString();
			ar.CreateOnDate = Convert.ToDateTime(li.FieldValues["Created"]);
			return ar;
		}

		// 上传文件
		public string UploadFileToDocumntLibrary(string siteUrl, string siteSubUrl, string documentListName, string documentListURL, string documentName, byte[] documentStream, string SPUserName, string SPPassword)
		{
			using (ClientContext context = new ClientContext(siteSubUrl))
			{
				context.Credentials = GetCredentials(SPUserName, SPPassword);
				List documents = context.Web.Lists.GetByTitle(documentListName);
				FileCreationInformation newFile = new FileCreationInformation();
				newFile.Content = documentStream;
				newFile.Overwrite = true;
				newFile.Url = siteUrl + documentListURL + "/" + documentName;
				Microsoft.SharePoint.Client.File uploadFile = documents.RootFolder.Files.Add(newFile);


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
			ListItemCollection col = Get(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword, ref pageInfo, ref TotalRecords, PageSize);
			List<ArchiveInfo> arlist = new List<ArchiveInfo>();
			List<CategoryInfo> catList = null;


			foreach (ListItem li in col)
			{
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
				ar.Title = strTitle;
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
						catList = CategoryController.GetCategoryListFromDatabase(Category.PortalID, "");
					}
					catInfo = catList.Where(item => item.ServerRelativeUrl == li.FieldValues["FileDirRef"].ToString()).FirstOrDefault();
					ar.CategoryId = catInfo.CategoryID;

					ar.CategoryName = catInfo.CategoryName;
				}

				ar.ArcId = Convert.ToInt32(li.FieldValues["ID"]);

				ar.ContentTypeId = Category.ContentTypeId;

				ar.AddedDate = (DateTime)li.FieldValues["Created"];

				ar.ModifyOnDate = (DateTime)li.FieldValues["Modified"];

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
			ListItemCollection col = Get(siteURL, documentListName, FolderServerRelativeUrl, SPUserName, SPPassword, 0, CurrentPage, PageSize, ref TotalRecords);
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
						catList = CategoryController.GetCategoryListFromDatabase(Category.PortalID, "");
					}
					catInfo = catList.Where(item => item.ServerRelativeUrl == li.FieldValues["FileDirRef"].ToString()).FirstOrDefault();
					ar.CategoryId = catInfo.CategoryID;
					ar.CategoryName = catInfo.CategoryName;
				}
				ar.ArcId = Convert.ToInt32(li.FieldValues["ID"]);
				ar.ContentTypeId = Category.ContentTypeId;
				ar.AddedDate = (DateTime)li.FieldValues["Created"];
				ar.ModifyOnDate = (DateTime)li.FieldValues["Modified"];

				ar.Author = ((FieldUserValue)li.FieldValues["Editor"]).LookupValue;

				ar.PermaLink = li.FieldValues["FileRef"].ToString();
				arlist.Add(ar);
			}

			return arlist;
		}

		private int DeleteCount(string siteURL, string documentListName, string FolderServerRelativeUrl, string SPUserName, string SPPassword)
		{
			int TotalRecords = 0;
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

			ListItem documentToDownload = GetListItem(siteURL, documentListName, documentId, SPUserName, SPPassword);
			while (documentToDownload != null)
			{
				fileName = documentToDownload.FieldValues["Title"].ToString();
				using (ClientContext context = new ClientContext(siteURL))
				{
					context.Credentials = GetCredentials(SPUserName, SPPassword);

					FileInformation readFile = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, documentToDownload["FileRef"].ToString());
					Stream readStream = readFile.Stream;
					var bytes = StreamToByte(readStream, 0);
					return bytes;
				}
			}
			return null;
		}

		public Stream DownloadDocumentStream(string siteURL, string documentListName, string documentId, string SPUserName, string SPPassword)
		{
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
			if (BUFFER < 1) BUFFER = 32 * 1024;

			byte[] bytes = new byte[BUFFER];
			int len;
			int n = 0;

			while ((len = input.Read(bytes, n, bytes.Length - n)) > 0)
			{
				n += len;
				if (n == bytes.Length)
				{
					int next = input.ReadByte();
					if (next == -1)
					{
						return bytes;
					}

					byte[] newBytes = new byte[bytes.Length * 2];
					Array.Copy(bytes, newBytes, bytes.Length);
					newBytes[n++] = (byte)next;
					bytes = newBytes;
				}
			}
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
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				br.BaseStream.Seek(0, SeekOrigin.Begin);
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

		internal static CategoryInfo GetRootCategory(CategoryInfo catInfo)
		{
			if (catInfo.ServerRelativeUrl == catInfo.SharePointLibraryPath)
			{
				return catInfo;
			}
			CategoryController catCtr = new CategoryController();
			CategoryInfo rootCatInfo = catCtr.GetParentCategory(catInfo.ParentId, catInfo.PortalID, false, catInfo.CultureCode);
			while (rootCatInfo.SharePointLibraryPath != rootCatInfo.ServerRelativeUrl)
			{
				rootCatInfo = catCtr.GetParentCategory(rootCatInfo.ParentId, catInfo.PortalID, false, catInfo.CultureCode);
			}
			return rootCatInfo;
		}
	}
}
