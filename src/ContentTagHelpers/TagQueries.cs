/*
 * Reads and changes archive tags through DataProvider, mapping each result into TagInfo objects
 * with CBO. UpdateArchiveTags makes an archive's stored tags match a comma-separated string: it
 * adds missing names through AddArchiveTag, which builds a URL form and calls
 * InsertArchiveTagRecord, then deletes stored names that are absent from the string.
 * GetCachedTagCounts keeps count lists in DataCache for twenty minutes, keyed by portal and
 * culture. ComputeTagWeights ranks each tag from 1 to 7 by how many standard deviations its count
 * lies from the mean.
 */
using System;
using System.Collections;

using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager;

namespace ContentTagHelpers
{
    internal class TagQueries
    {
        public static TagInfo GetTag(int tagId, string cultureCode)
        {
            return (TagInfo)CBO.FillObject(DataProvider.Instance().GetTag(tagId, cultureCode), typeof(TagInfo));
        }

        /// <summary>
        /// Returns an empty string when the archive has no tags; tags "a" and "b" give "a, b".
        /// </summary>
        public static string JoinArchiveTagNames(int archiveId, string cultureCode)
        {
            var tags = CBO.FillCollection(DataProvider.Instance().ListTagsByArchive(archiveId, cultureCode), typeof(TagInfo));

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

        public static ArrayList ListArchiveTags(int archiveId, string cultureCode)
        {
            return CBO.FillCollection(DataProvider.Instance().ListTagsByArchive(archiveId, cultureCode), typeof(TagInfo));
        }

        public static void UpdateArchiveTags(int archiveId, string tags, string cultureCode)
        {
            var lTagList = CBO.FillCollection(DataProvider.Instance().ListTagsByArchive(archiveId, cultureCode), typeof(TagInfo));
            // Trim throws on a null string, so callers must pass at least an empty string.
            tags = tags.Trim();
            var tagArray = tags.Split(',');

            // For a blank input, Split still yields one empty entry, so no tags are added and the
            // delete loop below removes every stored tag that is not itself empty.
            if (!string.IsNullOrEmpty(tags))
            {
                for (var i = 0; i <= tagArray.Length - 1; i++)
                {
                    // Trimming in place matters for both loops, since " b" would otherwise never
                    // match the stored "b".
                    tagArray[i] = tagArray[i].Trim();
                }

                foreach (var tag in tagArray)
                {
                    if (!string.IsNullOrEmpty(tag))
                    {
                        var isExist = false;
                        // lTagList is loaded before any adds and is not refreshed, so a new name
                        // repeated in the input is added once for each occurrence; the match is
                        // exact and case-sensitive.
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
                            AddArchiveTag(archiveId, tag, cultureCode);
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
                    // The delete is by archive and tag name only; the culture code is not passed.
                    DataProvider.Instance().DeleteArcTag(archiveId, tagInfo.Tag);
                }
            }
        }

        public static void AddArchiveTag(int archiveId, string tag, string cultureCode)
        {
            // Stores both the tag as typed and its URL-normalized form.
            InsertArchiveTagRecord(archiveId, tag, CategoryAccess.NormalizeUrlText(tag), cultureCode);
        }

        public static void InsertArchiveTagRecord(int archiveId, string tag, string cleanTag, string cultureCode)
        {
            DataProvider.Instance().AddArcTag(archiveId, tag, cleanTag, cultureCode);
        }

        public static ArrayList GetCachedTagCounts(int portalId, string cultureCode)
        {
            var cacheKey = string.Format(Cms.Caching.CacheManager.TagsCacheKey, portalId, cultureCode);
            // A missing or expired cache entry comes back null, which triggers a fresh load.
            var list = (ArrayList)DataCache.GetCache(cacheKey);

            if (list == null)
            {
                list = CBO.FillCollection(DataProvider.Instance().ListTagsCnt(portalId, cultureCode), typeof(TagInfo));
                DataCache.SetCache(cacheKey, list, TimeSpan.FromMinutes(20));
            }

            return list;
        }

        public static ArrayList ComputeTagWeights(int portalId, string cultureCode)
        {
            ArrayList tagCounts = CBO.FillCollection(DataProvider.Instance().ListTagsAlpha(portalId, cultureCode), typeof(TagInfo));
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
                // Both operands are ints, so the mean is truncated: counts 1 and 2 give an average
                // of 1, not 1.5.
                average = totalCount / tagCount;
            }

            foreach (TagInfo tc in tagCounts)
            {
                deviation += System.Math.Pow((double)(tc.Cnt - average), 2);
            }
            // With no tags this is 0/0, or NaN, but the loop below then has nothing to weigh.
            double std = System.Math.Sqrt(deviation / tagCount);

            // Counts 1, 1 and 4 give average 2 and std √2 ≈ 1.41; count 4 (offset 2) gets 6 and
            // count 1 (offset −1) gets 3.
            foreach (TagInfo tc in tagCounts)
            {
                double weight = tc.Cnt - average;

                // When every count is equal, std is 0 and each offset is 0, so this branch gives
                // every tag weight 1.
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
