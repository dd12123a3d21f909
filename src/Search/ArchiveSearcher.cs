/*
 * Wraps the data provider's archive search procedures, offering keyword and phrase matching at two
 * scopes. Each list method takes a page number and page size and fetches a reader from the
 * singleton DataProvider. It then lets CBO.FillCollection map each row to an ArchiveInfo in an
 * untyped ArrayList. Each Count method takes the same criteria without paging and returns the
 * total, so a caller pairs a list call with its matching count to drive paging.
 */
using System.Collections;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager;

namespace GalvaRio.ContentManager.Search
{
	/// <summary>
	/// Runs keyword and phrase searches over archive items.
	/// </summary>
	internal class ArchiveSearcher
	{
		#region Public Methods

		/// <summary>
		/// Scoped by module only; the ByType variants add a portal ID. The separator and wildcard
		/// flag pass unchanged to the provider, which decides how the keyword string is split.
		/// </summary>
		public ArrayList SearchByKeywordInPortal(int moduleid, string keyWords, int currentPage, int pageSize, string seperator, bool useWildcards)
		{
			return CBO.FillCollection(DataProvider.Instance().SearchByKeyWordByPortal(moduleid, keyWords, currentPage, pageSize, seperator, useWildcards), typeof(ArchiveInfo));
		}

		public ArrayList SearchByKeywordByType(int PortalID, int moduleID, string keyWords, int currentPage, int pageSize, string seperator, bool useWildCards)
		{
			return CBO.FillCollection(DataProvider.Instance().SearchByKeyWordByType(PortalID, moduleID, keyWords, currentPage, pageSize, seperator, useWildCards), typeof(ArchiveInfo));
		}

		/// <summary>
		/// Same scope and arguments as the keyword search; only the provider procedure differs.
		/// </summary>
		public ArrayList SearchByPhraseInPortal(int moduleid, string keyWords, int currentPage, int pageSize, string seperator, bool useWildcards)
		{
			return CBO.FillCollection(DataProvider.Instance().SearchByPhraseByPortal(moduleid, keyWords, currentPage, pageSize, seperator, useWildcards), typeof(ArchiveInfo));
		}

		public ArrayList SearchByPhraseByType(int PortalID, int moduleID, string keyWords, int currentPage, int pageSize, string seperator, bool useWildCards)
		{
			return CBO.FillCollection(DataProvider.Instance().SearchByPhraseByType(PortalID, moduleID, keyWords, currentPage, pageSize, seperator, useWildCards), typeof(ArchiveInfo));
		}

		/// <summary>
		/// Returns the total number of matches for the criteria of SearchByKeywordInPortal, with no
		/// paging applied.
		/// </summary>
		public int CountByKeywordInPortal(int moduleID, string keyWords, string seperator, bool useWildCards)
		{
			return DataProvider.Instance().SearchCountByKeyWordByPortal(moduleID, keyWords, seperator, useWildCards);
		}

		public int CountByKeywordByType(int PortalID, int moduleID, string keyWords, string seperator, bool useWildCards)
		{
			return DataProvider.Instance().SearchCountByKeyWordByType(PortalID, moduleID, keyWords, seperator, useWildCards);
		}

		public int CountByPhraseInPortal(int moduleID, string keyWords, string seperator, bool useWildCards)
		{
			return DataProvider.Instance().SearchCountByPhraseByPortal(moduleID, keyWords, seperator, useWildCards);
		}

		public int CountByPhraseByType(int PortalID, int moduleID, string keyWords, string seperator, bool useWildCards)
		{
			return DataProvider.Instance().SearchCountByPhraseByType(PortalID, moduleID, keyWords, seperator, useWildCards);
		}
		#endregion
	}
}
