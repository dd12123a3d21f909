/*
 * Turns a search query string into the body of an SQL WHERE clause for one content type, and
 * writes some of the chosen values back into the caller's parameter table. Each '&'-separated
 * name=value pair is either a built-in operator, matched through a lazily filled name-to-number
 * table, or a field ID whose value is kept for a second pass. The second pass walks the content
 * type's field definitions and adds conditions only for searchable fields with FieldType 0 whose
 * ID appeared in the query, picking a LIKE, range or boolean test from the field's type key. A
 * separate helper puts the current portal's name in place of a token in text.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;

using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

using Lookup;

#endregion

internal partial class CategoryAccess
{
    #region Functions

    #region QueryParser

    /// <summary>
    ///     Creates from query string the where clause, for passing to search query method
    /// </summary>
    /// <param name="Params">The Param list. All parameters which are modified are returned</param>
    /// <param name="PortalID">The portal ID.</param>
    /// <param name="pID">The content type ID.</param>
    /// <param name="QueryString">The query string.</param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static string BuildFilterClause(ref Hashtable Params, int PortalID, int pID, string QueryString)
    {
        // Used to run InputFilter on the keyword and on text-field values before they are placed
        // inside LIKE patterns.
        PortalSecurity Sec = new PortalSecurity();

        // Combined flags, so one InputFilter call applies the scripting, markup and SQL filters
        // together.
        const PortalSecurity.FilterFlag Filter = PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoSQL;

        string WhereExpr;

        string[] TempExpr;
        // Stays null when the content type is not found; field values collected from the query are
        // then ignored and only built-in operators take effect.
        List<ContentTypeFieldDefInfo> FieldDef = null;
        Hashtable theList;

        // For time type
        DateTime TempDate;

        int QPos;
        double Amount;

        // The sb which builds the where clause
        var Query = new StringBuilder();

        // Decoding first lets the bracket syntax be rewritten, for example "Keyword=a @[12]=b"
        // becomes "Keyword=a&12=b", which the '&' and '=' splits below can handle.
        QueryString = HttpUtility.UrlDecode(QueryString);
        QueryString = QueryString.Replace(" @[", "&").Replace("]=", "=");

        // Get fields definition of this content type
        var fD = new ContentTypeFieldDefController();
        // The active portal language is used both here and for the field lookup.
        var CtInfo = ContentServices.ContentTypeController.GetContentType(pID, PortalID, PortalController.GetActivePortalLanguage(PortalID), false);

        if ((CtInfo != null))
        {
            FieldDef = fD.GetTypeFieldsByTypePath(CtInfo.TypePath, 0, PortalID, PortalController.GetActivePortalLanguage(PortalID));
        }

        // Holds field ID to raw value; a repeated key keeps only its last value.
        theList = new Hashtable();

        // Devide Expression and split it
        var Expres = QueryString.Split('&');

        for (var k = 0; k < Expres.Length; k++)
        {
            WhereExpr = Expres[k];

            // A pair with no '=' or with more than one, such as "a=b=c", is skipped. An empty
            // query string yields one empty piece, so the result is "".
            TempExpr = WhereExpr.Split('=');
            if (TempExpr.Length != 2)
            {
                continue;
            }

            // The operator table is shared through LookupTables and built only on the first call
            // that finds it null; later calls reuse it.
            if (LookupTables.LookupTable04 == null)
            {
                var Operators = new Dictionary<string, int>(8);
                Operators.Add("TypeID", 0);
                Operators.Add("Keyword", 1);
                Operators.Add("CreatedDateStart", 2);
                Operators.Add("CreatedDateEnd", 3);
                Operators.Add("PublishedDateStart", 4);
                Operators.Add("PublishedDateEnd", 5);
                Operators.Add("Click", 6);
                Operators.Add("Property", 7);
                LookupTables.LookupTable04 = Operators;
            }

            int Operator;
            // Names not in the table, such as numeric field IDs, are treated as field searches.
            if (!LookupTables.LookupTable04.TryGetValue(TempExpr[0], out Operator))
            {
                // Field values are collected for the field search
                theList[TempExpr[0]] = TempExpr[1];
                continue;
            }

            // FIELD SEARCH OPERATORS
            switch (Operator)
            {
                case 0:
                    // The raw text is appended only after it parses as an int. For example,
                    // "TypeID=3" adds " AND ContentTypeId=3" and stores "3" in Params.
                    if (int.TryParse(TempExpr[1], out QPos))
                    {
                        Query.Append(" AND ContentTypeId=" + TempExpr[1]);
                        Params["TypeID"] = TempExpr[1];
                    }
                    break;
                case 1:
                    // An empty keyword adds nothing. A repeated Keyword pair appends a second LIKE
                    // condition, and Params keeps the last filtered value.
                    if (TempExpr[1] != "")
                    {
                        Query.Append(" AND CONCAT_WS(' ', title, shorttitle, keywords, summary, content) LIKE '%" + Sec.InputFilter(TempExpr[1], Filter) + "%'");
                        Params["Keyword"] = Sec.InputFilter(TempExpr[1], Filter);
                    }
                    break;
                case 2:
                    // The built-in date bounds are inclusive (>= and <=). The parsed date is
                    // rewritten in a fixed yyyy-MM-dd HH:mm:ss form rather than appended as the
                    // user typed it.
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(" AND addtime >= '" + TempDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }
                    break;
                case 3:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(" AND addtime <= '" + TempDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }
                    break;
                case 4:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(" AND publishdate >= '" + TempDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }
                    break;
                case 5:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(" AND publishdate <= '" + TempDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }
                    break;
                case 6:
                    if (int.TryParse(TempExpr[1], out QPos))
                    {
                        // Acts as a minimum click count, for example "Click=5" adds " AND click >=
                        // 5".
                        Query.Append(" AND click >= " + TempExpr[1]);
                    }
                    break;
                case 7:
                    // The raw value is stored before validation, so Params gets it even when no
                    // letter passes the check below.
                    Params["Property"] = TempExpr[1];

                    // Only allowed values are taken
                    var Values = TempExpr[1].Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Where(v => "MDPRF".IndexOf(v) != -1).ToArray();
                    // Each kept piece must occur within the letter string "MDPRF". For example,
                    // "M,P" yields " AND (Property LIKE '%M%' OR Property LIKE '%P%')".
                    if (Values.Length > 0)
                    {
                        var Pairs = new StringBuilder(" AND (");

                        for (var i = 0; i < Values.Length; i++)
                        {
                            // Every value except the last is followed by " OR ", and the last one
                            // closes the parenthesis.
                            if (i != Values.Length - 1)
                            {
                                Pairs.Append("Property LIKE '%" + Values[i] + "%' OR ");
                            }
                            else
                            {
                                Pairs.Append("Property LIKE '%" + Values[i] + "%')");
                            }
                        }

                        Query.Append(Pairs.ToString());
                    }
                    break;
            }
            // END FIELD SEARCH OPERATORS
        }

        // First wave is predefined fieldnames of the content type
        if (FieldDef != null)
        {
            foreach (ContentTypeFieldDefInfo Field in FieldDef)
            {
                // Set query acording to field types, only STRING type is searchable here
                if (Field.FieldType != 0)
                {
                    // No string field
                    continue;
                }

                // Not searchable field
                if (Field.IsSearchable == false)
                {
                    continue;
                }

                // Field values are matched by the numeric FieldDefinitionID written as a string,
                // so query keys for fields must be those IDs.
                int FieldDefinitionId = Field.FieldDefinitionID;
                string FieldId = FieldDefinitionId.ToString();

                // Checks if Field is found in the query and skip to next field
                if (theList.ContainsKey(FieldId) == false)
                {
                    continue;
                }

                // Derived from the system name, the localizable flag and the field type; a null
                // key means the field is skipped.
                string FieldTypeKey = ContentTypeFieldDefController.GetFieldTypeKey(Field.SystemName, Field.IsLocalizable, Field.FieldType);
                if (FieldTypeKey == null)
                {
                    continue;
                }

                // Built once like the operator table. List keys map to the same kinds as their
                // plain keys, so both are searched the same way.
                if (LookupTables.LookupTable05 == null)
                {
                    var FieldKinds = new Dictionary<string, int>(8);
                    FieldKinds.Add(ArchiveInfo.TextLineAKey, 0);
                    FieldKinds.Add(ArchiveInfo.TextLineBKey, 1);
                    FieldKinds.Add(ArchiveInfo.TextLineCKey, 2);
                    FieldKinds.Add(ArchiveInfo.TextMemoKey, 3);
                    FieldKinds.Add(ArchiveInfo.DateValueKey, 4);
                    FieldKinds.Add(ArchiveInfo.FloatValueKey, 5);
                    FieldKinds.Add(ArchiveInfo.IntValueKey, 6);
                    FieldKinds.Add(ArchiveInfo.BoolValueKey, 7);
                    // localized list fields: the same kinds in the article version's columns
                    FieldKinds.Add(ArchiveInfo.TextLineAListKey, 0);
                    FieldKinds.Add(ArchiveInfo.TextLineBListKey, 1);
                    FieldKinds.Add(ArchiveInfo.TextLineCListKey, 2);
                    FieldKinds.Add(ArchiveInfo.TextMemoListKey, 3);
                    FieldKinds.Add(ArchiveInfo.DateValueListKey, 4);
                    FieldKinds.Add(ArchiveInfo.FloatValueListKey, 5);
                    FieldKinds.Add(ArchiveInfo.IntValueListKey, 6);
                    FieldKinds.Add(ArchiveInfo.BoolValueListKey, 7);
                    LookupTables.LookupTable05 = FieldKinds;
                }

                int FieldKind;
                if (!LookupTables.LookupTable05.TryGetValue(FieldTypeKey, out FieldKind))
                {
                    continue;
                }

                // Analyse queryfields
                switch (FieldKind)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        // All four text kinds use a substring match on the field's column, with
                        // the value filtered the same way as the keyword.
                        Query.Append(" AND " + Field.ColumnName + " LIKE '%" + Sec.InputFilter(Convert.ToString(theList[FieldId]), Filter) + "%'");
                        break;
                    case 4:
                        // Values take the form "start~end". For a date field both bounds are
                        // strict. A value with no '~' sets only the lower bound, and an unparsable
                        // start is dropped while a valid end still applies.
                        TempExpr = Convert.ToString(theList[FieldId]).Trim().Split('~');
                        if (DateTime.TryParse(TempExpr[0], out TempDate))
                        {
                            Query.Append(" AND " + Field.ColumnName + ">'" + TempDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                        }

                        if (TempExpr.Length == 2 && DateTime.TryParse(TempExpr[1], out TempDate))
                        {
                            Query.Append(" AND " + Field.ColumnName + "<'" + TempDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                        }
                        break;
                    case 5:
                        TempExpr = Convert.ToString(theList[FieldId]).Trim().Split('~');
                        if (double.TryParse(TempExpr[0], out Amount))
                        {
                            // For example, "10~20" on a float field adds " AND col>10 AND col<20",
                            // using the raw text after it parses.
                            Query.Append(" AND " + Field.ColumnName + ">" + TempExpr[0]);
                        }

                        if (TempExpr.Length == 2 && double.TryParse(TempExpr[1], out Amount))
                        {
                            Query.Append(" AND " + Field.ColumnName + "<" + TempExpr[1]);
                        }
                        break;
                    case 6:
                        TempExpr = Convert.ToString(theList[FieldId]).Trim().Split('~');
                        // Integer ranges work like the float case but must parse as int.
                        if (int.TryParse(TempExpr[0], out QPos))
                        {
                            Query.Append(" AND " + Field.ColumnName + ">" + TempExpr[0]);
                        }

                        if (TempExpr.Length == 2 && int.TryParse(TempExpr[1], out QPos))
                        {
                            Query.Append(" AND " + Field.ColumnName + "<" + TempExpr[1]);
                        }
                        break;
                    case 7:
                        // Only "1" or "0" add a condition, and IFNULL counts a NULL column as 0.
                        // Any other value leaves the field unfiltered.
                        if (Convert.ToString(theList[FieldId]) == "1")
                        {
                            Query.Append(" AND IFNULL(" + Field.ColumnName + ", 0)=1");
                        }
                        else if (Convert.ToString(theList[FieldId]) == "0")
                        {
                            Query.Append(" AND IFNULL(" + Field.ColumnName + ", 0)=0");
                        }
                        break;
                }
            }
        }

        WhereExpr = Query.ToString().Trim();
        // Every condition is appended with a leading " AND ", so the first one is stripped. For
        // example, " AND click >= 5" becomes "click >= 5". No conditions yields "".
        if (WhereExpr.StartsWith("AND"))
        {
            WhereExpr = WhereExpr.Substring(3).Trim();
        }

        return WhereExpr;
    }

    #endregion

    /// <summary>
    ///     Replaces the portal name token with the name of the current portal
    /// </summary>
    /// <param name="Text">The text.</param>
    /// <returns></returns>
    public static string ReplacePortalNameToken(string Text)
    {
        // Every occurrence of the decoded token is replaced with the name from a new
        // PortalSettings instance. Text without the token comes back unchanged.
        Text = Text.Replace(StringDecoder.rGmboZA89FE("", 966653741), new PortalSettings().PortalName);
        return Text;
    }

    #endregion
}
