// Stand-in for DotNetNuke.Entities (BaseEntityInfo), DotNetNuke.Entities.Content (ContentItem) and
// DotNetNuke.Entities.Host (host settings kept by the stand-in's store) of DotNetNuke.dll.
using System;
using System.Data;
using DotNetNuke.Entities.Modules;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities
{
    [Serializable]
    public abstract class BaseEntityInfo
    {
        protected BaseEntityInfo() { CreatedByUserID = -1; LastModifiedByUserID = -1; }
        public int CreatedByUserID { get; set; }
        public DateTime CreatedOnDate { get; set; }
        public int LastModifiedByUserID { get; set; }
        public DateTime LastModifiedOnDate { get; set; }

        protected virtual void FillInternal(IDataReader dr)
        {
            for (int i = 0; i < dr.FieldCount; i++)
            {
                object v = dr.GetValue(i);
                if (v == DBNull.Value) continue;
                switch (dr.GetName(i).ToLowerInvariant())
                {
                    case "createdbyuserid": CreatedByUserID = Convert.ToInt32(v); break;
                    case "createdondate": CreatedOnDate = Convert.ToDateTime(v); break;
                    case "lastmodifiedbyuserid": LastModifiedByUserID = Convert.ToInt32(v); break;
                    case "lastmodifiedondate": LastModifiedOnDate = Convert.ToDateTime(v); break;
                }
            }
        }
    }
}

namespace DotNetNuke.Entities.Content
{
    [Serializable]
    public class ContentItem : BaseEntityInfo, IHydratable
    {
        public ContentItem() { ContentItemId = -1; ModuleID = -1; TabID = -1; ContentTypeId = -1; }
        public int ContentItemId { get; set; }
        public string Content { get; set; }
        public string ContentKey { get; set; }
        public int ContentTypeId { get; set; }
        public bool Indexed { get; set; }
        public int ModuleID { get; set; }
        public int TabID { get; set; }

        public virtual int KeyID { get { return ContentItemId; } set { ContentItemId = value; } }

        public virtual void Fill(IDataReader dr)
        {
            FillInternal(dr);
        }

        protected override void FillInternal(IDataReader dr)
        {
            base.FillInternal(dr);
            for (int i = 0; i < dr.FieldCount; i++)
            {
                object v = dr.GetValue(i);
                if (v == DBNull.Value) continue;
                switch (dr.GetName(i).ToLowerInvariant())
                {
                    case "contentitemid": ContentItemId = Convert.ToInt32(v); break;
                    case "content": Content = v.ToString(); break;
                    case "contentkey": ContentKey = v.ToString(); break;
                    case "contenttypeid": ContentTypeId = Convert.ToInt32(v); break;
                    case "indexed": Indexed = Convert.ToBoolean(v); break;
                    case "moduleid": ModuleID = Convert.ToInt32(v); break;
                    case "tabid": TabID = Convert.ToInt32(v); break;
                }
            }
        }
    }
}

namespace DotNetNuke.Entities.Host
{
    public class Host
    {
        public static int HostPortalID { get { return 0; } }

        public static Services.FileSystem.FileExtensionWhitelist AllowedExtensionWhitelist
        {
            get
            {
                string value = HostSettings.GetHostSetting("FileExtensions");
                return new Services.FileSystem.FileExtensionWhitelist(value != "" ? value : "jpg,jpeg,jpe,gif,bmp,png,svg,ico,doc,docx,xls,xlsx,ppt,pptx,pdf,txt,xml,xsl,css,zip,rar,template,htmtemplate,avi,mpg,mpeg,mp3,mp4,wmv,mov,wav,flv,swf,webm,ogv");
            }
        }
        public static Common.Globals.PerformanceSettings PerformanceSetting
        {
            get
            {
                string value = HostSettings.GetHostSetting("PerformanceSetting");
                return value == "" ? Common.Globals.PerformanceSettings.ModerateCaching : (Common.Globals.PerformanceSettings)Enum.Parse(typeof(Common.Globals.PerformanceSettings), value);
            }
        }
    }

    public class HostSettings
    {
        public static string GetHostSetting(string key)
        {
            lock (Store.Gate) return Store.HostSettings[key] as string ?? "";
        }
    }

    public class HostSettingsController
    {
        public void UpdateHostSetting(string key, string value)
        {
            lock (Store.Gate)
            {
                Store.HostSettings[key] = value;
                Store.Save();
            }
        }
    }
}
