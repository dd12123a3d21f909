// Stand-in for Microsoft.SharePoint.Client.dll: the server's evaluation of a CamlQuery over a library's
// list items (View Scope, Query/Where with Eq, Neq, BeginsWith, Contains, IsNull, IsNotNull, And, Or,
// Query/OrderBy, RowLimit, FolderServerRelativeUrl and paging by ListItemCollectionPosition).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client.Utilities
{
    internal static class Caml
    {
        internal static List<ItemData> Run(ListData list, CamlQuery query, out string nextPage)
        {
            nextPage = null;
            var view = string.IsNullOrEmpty(query.ViewXml) ? new XElement("View") : XElement.Parse(query.ViewXml);
            string scope = (string)view.Attribute("Scope") ?? "";
            string folder = (string.IsNullOrEmpty(query.FolderServerRelativeUrl) ? list.RootUrl : query.FolderServerRelativeUrl).TrimEnd('/');
            var q = view.Element("Query");
            var where = q == null || q.Element("Where") == null ? null : q.Element("Where").Elements().FirstOrDefault();

            var rows = list.Items().Select(i => new KeyValuePair<ItemData, Dictionary<string, object>>(i, i.Fields())).Where(r =>
            {
                bool isFolder = (int)r.Value["FSObjType"] == 1;
                bool direct = string.Equals((string)r.Value["FileDirRef"], folder, StringComparison.OrdinalIgnoreCase);
                bool below = ((string)r.Value["FileRef"]).StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
                switch (scope)
                {
                    case "Recursive": return below && !isFolder;
                    case "RecursiveAll": return below;
                    case "FilesOnly": return direct && !isFolder;
                    default: return direct;
                }
            }).Where(r => where == null || Match(where, r.Value)).ToList();

            var orderBy = q == null || q.Element("OrderBy") == null ? new XElement[0] : q.Element("OrderBy").Elements("FieldRef").ToArray();
            IEnumerable<KeyValuePair<ItemData, Dictionary<string, object>>> sorted = rows;
            for (int n = orderBy.Length - 1; n >= 0; n--)
            {
                string name = (string)orderBy[n].Attribute("Name");
                Func<KeyValuePair<ItemData, Dictionary<string, object>>, object> key = r => Key(r.Value.ContainsKey(name) ? r.Value[name] : null);
                sorted = string.Equals((string)orderBy[n].Attribute("Ascending"), "FALSE", StringComparison.OrdinalIgnoreCase)
                    ? sorted.OrderByDescending(key) : sorted.OrderBy(key);
            }
            var ordered = sorted.Select(r => r.Key).ToList();

            if (query.ListItemCollectionPosition != null && !string.IsNullOrEmpty(query.ListItemCollectionPosition.PagingInfo))
            {
                // Only the p_ID part of the paging string is used, and the next page starts after
                // that item in the current sort; SharePoint's paging string also carries the
                // sorted fields' values. An ID no longer present gives index -1, so the page
                // starts again at the first item.
                int after = int.Parse(query.ListItemCollectionPosition.PagingInfo.Split('&').First(p => p.StartsWith("p_ID=")).Substring(5));
                int index = ordered.FindIndex(i => i.Id == after);
                ordered = ordered.Skip(index + 1).ToList();
            }
            int limit = view.Element("RowLimit") == null ? int.MaxValue : (int)view.Element("RowLimit");
            if (ordered.Count > limit)
            {
                ordered = ordered.Take(limit).ToList();
                nextPage = "Paged=TRUE&p_ID=" + ordered.Last().Id;
            }
            return ordered;
        }

        static object Key(object value)
        {
            var user = value as FieldUserValue;
            return user != null ? user.LookupValue : value is string ? ((string)value).ToLowerInvariant() : value;
        }

        static string Text(object value)
        {
            var user = value as FieldUserValue;
            if (user != null) return user.LookupValue;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ssZ");
            return value == null ? null : value.ToString();
        }

        static bool Match(XElement condition, Dictionary<string, object> fields)
        {
            string op = condition.Name.LocalName;
            if (op == "And") return condition.Elements().All(c => Match(c, fields));
            if (op == "Or") return condition.Elements().Any(c => Match(c, fields));
            string name = (string)condition.Element("FieldRef").Attribute("Name");
            object raw;
            string value = fields.TryGetValue(name, out raw) ? Text(raw) : null;
            string expected = condition.Element("Value") == null ? null : condition.Element("Value").Value;
            // Values are compared as text, case-insensitively, whatever the Type of the Value
            // element, where SharePoint compares numbers and dates by their type.
            switch (op)
            {
                case "Eq": return string.Equals(value, expected, StringComparison.OrdinalIgnoreCase);
                case "Neq": return !string.Equals(value, expected, StringComparison.OrdinalIgnoreCase);
                case "BeginsWith": return value != null && value.StartsWith(expected, StringComparison.OrdinalIgnoreCase);
                case "Contains": return value != null && value.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
                case "IsNull": return string.IsNullOrEmpty(value);
                case "IsNotNull": return !string.IsNullOrEmpty(value);
                // Gt, Lt, Geq, Leq, In and the other operators SharePoint accepts raise this error
                // here.
                default: throw new ServerException("The CAML operator " + op + " is not supported here.");
            }
        }
    }
}
