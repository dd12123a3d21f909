using System;
using System.Collections;

using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager;

namespace ContentTagHelpers
{
    internal class TagQueries
    {
        public static TagInfo GetTag2(int portalId, string tag)
        {
            return (TagInfo)CBO.FillObject(DataProvider.Instance().GetTag(portalId, tag), typeof(TagInfo));
        }

        public static string JoinArchiveTagNames(int portalId, string archiveType)
        {
            var tags = CBO.FillCollection(DataProvider.Instance().ListTagsByArchive(portalId, archiveType), typeof(TagInfo));

            var retVal = "";
            foreach (TagInfo Tag in tags)
            {
                if (retVal.Length > 0)
                {
                    retVal += ", ";
                }
                retVal += Tag.Tag;
            }

            return retVal;
        }

        public static ArrayList ListArchiveTags(int portalId, string archiveType)
        {
            return CBO.FillCollection(DataProvider.Instance().ListTagsByArchive(portalId, archiveType), typeof(TagInfo));
        }

        public static void UpdateArchiveTags(int portalId, string tags, string archiveType)
        {
            var lTagList = CBO.FillCollection(DataProvider.Instance().ListTagsByArchive(portalId, archiveType), typeof(TagInfo));
            tags = tags.Trim();
            var tagArray = tags.Split(',');

            if (!string.IsNullOrEmpty(tags))
            {
                for (var i = 0; i <= tagArray.Length - 1; i++)
                {
                    tagArray[i] = tagArray[i].Trim();
                }

                foreach (var tag in tagArray)
                {
                    if (!string.IsNullOrEmpty(tag))
                    {
                        var isExist = false;
                        foreach (TagInfo tagImfo in lTagList)
                        {
                            if (tagImfo.Tag == tag)
                            {
                                isExist = true;
                                break;
                            }
                        }
                        if (!isExist)
                        {
                            AddArchiveTag(portalId, tag, archiveType);
                        }
                    }
                }
            }

            foreach (TagInfo tagInfo in lTagList)
            {
                var exist = false;
                foreach (string tag in tagArray)
                {
                    if (tag == tagInfo.Tag)
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    DataProvider.Instance().DeleteArcTag(portalId, tagInfo.Tag);
                }
            }
        }

        public static void AddArchiveTag(int portalId, string tag, string archiveType)
        {
            InsertArchiveTagRecord(portalId, tag, CategoryAccess.NormalizeUrlText(tag), archiveType);
        }

        public static void InsertArchiveTagRecord(int portalId, string tag, string cleanTag, string archiveType)
        {
            DataProvider.Instance().AddArcTag(portalId, tag, cleanTag, archiveType);
        }

        public static ArrayList GetCachedTagCounts(int portalId, string archiveType)
        {
            var cacheKey = string.Format(Cms.Caching.CacheManager.TagsCacheKey, portalId, archiveType);
            var list = (ArrayList)DataCache.GetCache(cacheKey);

            if (list == null)
            {
                list = CBO.FillCollection(DataProvider.Instance().ListTagsCnt(portalId, archiveType), typeof(TagInfo));
                DataCache.SetCache(cacheKey, list, TimeSpan.FromMinutes(20));
            }

            return list;
        }

        public static ArrayList ComputeTagWeights(int portalId, string archiveType)
        {
            ArrayList tagCounts = CBO.FillCollection(DataProvider.Instance().ListTagsAlpha(portalId, archiveType), typeof(TagInfo));
            int tagCount = tagCounts.Count;
            int totalCount = 0;
            foreach (TagInfo tc in tagCounts)
            {
                totalCount += tc.Cnt;
            }

            double average = 0;
            double deviation = 0;
            if (tagCount > 0)
            {
                average = totalCount / tagCount;
            }

            foreach (TagInfo tc in tagCounts)
            {
                deviation += System.Math.Pow((double)(tc.Cnt - average), 2);
            }
            double std = System.Math.Sqrt(deviation / tagCount);

            foreach (TagInfo tc in tagCounts)
            {
                double weight = tc.Cnt - average;

                if (!(weight > -2 * std))
                {
                    tc.Weight = 1;
                }
                else if (weight > -2 * std && weight <= -1 * std)
                {
                    tc.Weight = 2;
                }
                else if (weight > -1 * std && weight <= -0.5 * std)
                {
                    tc.Weight = 3;
                }
                else if (weight > -0.5 * std && weight < 0.5 * std)
                {
                    tc.Weight = 4;
                }
                else if (weight >= 0.5 * std && weight < std)
                {
                    tc.Weight = 5;
                }
                else if (weight >= std && weight < 2 * std)
                {
                    tc.Weight = 6;
                }
                else
                {
                    tc.Weight = 7;
                }
            }

            return tagCounts;
        }
    }
}
