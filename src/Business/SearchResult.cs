/*
 * Holds one search hit as a plain data object: the archive's id, title, summary and link, its
 * category id and name, the creator's id, user name and full name, the creation time, the
 * published flag and the click count. Each property reads and writes its own private field with no
 * checks or side effects. Fields can therefore be filled in any order, and nothing is computed
 * from another field. Values keep the language defaults until set, except Published, which starts
 * as true.
 */
namespace GalvaRio.ContentManager.Business
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using DotNetNuke.Services.Localization;


    /// <summary>
    /// 搜索结果类
    /// </summary>
    public class SearchResult
    {
        /// <summary>
        /// Backing store for ArcID; it is 0 until assigned, since no constructor sets it.
        /// </summary>
        private int _arcID;
        /// <summary>
        /// 获得或设置节点ID
        /// </summary>
        public int ArcID
        {
            get
            {
                return _arcID;
            }
            set
            {
                // Any integer is kept as given, including 0 and negative values; nothing here
                // checks that the id exists.
                _arcID = value;
            }
        }
        private int _categoryId;
        /// <summary>
        /// 获得或设置分类ID
        /// </summary>
        public int CategoryId
        {
            get
            {
                return _categoryId;
            }
            set
            {
                _categoryId = value;
            }
        }
        /// <summary>
        /// Set separately from CategoryId; this class does not keep the two in step.
        /// </summary>
        private string _categoryName;
        /// <summary>
        /// 获得或设置分类名称
        /// </summary>
        public string CategoryName
        {
            get
            {
                return _categoryName;
            }
            set
            {
                _categoryName = value;
            }
        }
        /// <summary>
        /// Holds the value exposed as ArchiveTitle.
        /// </summary>
        private string _title;
        /// <summary>
        /// 获得或设置节点名称
        /// </summary>
        public string ArchiveTitle
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private string _summary;
        /// <summary>
        /// 获得或设置摘要
        /// </summary>
        public string Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                // Null and empty strings are stored as is; every string setter in this class
                // behaves this way.
                _summary = value;
            }
        }
        /// <summary>
        /// Defaults to DateTime.MinValue until a creation time is assigned.
        /// </summary>
        private DateTime _createon;
        /// <summary>
        /// 获得或设置创建时间
        /// </summary>
        public DateTime CreateOnDate
        {
            get
            {
                return _createon;
            }
            set
            {
                _createon = value;
            }
        }
        /// <summary>
        /// Stores the creator's numeric id; UserName and UserFullName are filled independently and
        /// are not derived from it.
        /// </summary>
        private int _createBy;
        /// <summary>
        /// 获得或设置创建者ID
        /// </summary>
        public int CreateByUser
        {
            get
            {
                return _createBy;
            }
            set
            {
                _createBy = value;
            }
        }
        private string _userName;
        /// <summary>
        /// 获得或设置用户名
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
        private string _userFullName;
        /// <summary>
        /// 获得或设置用户全名
        /// </summary>
        public string UserFullName
        {
            get
            {
                return _userFullName;
            }
            set
            {
                _userFullName = value;
            }
        }
        private string _permaLink;
        /// <summary>
        /// 获得或设置节点的链接
        /// </summary>
        public string PermaLink
        {
            get
            {
                return _permaLink;
            }
            set
            {
                _permaLink = value;
            }
        }
        /// <summary>
        /// Starts true, so a result reads as published unless a caller sets it to false.
        /// </summary>
        private bool _published = true;
        /// <summary>
        /// 获得或设置是否发布
        /// </summary>
        public bool Published
        {
            get
            {
                return _published;
            }
            set
            {
                _published = value;
            }
        }
        private int _click;
        /// <summary>
        /// 获得或设置点击数
        /// </summary>
        public int Click
        {
            get
            {
                return _click;
            }
            set
            {
                // The count is stored as given; no increment logic lives here.
                _click = value;
            }
        }

    }


}
