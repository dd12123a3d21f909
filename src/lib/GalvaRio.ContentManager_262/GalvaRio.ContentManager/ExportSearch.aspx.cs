#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;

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
        PortalSecurity Sec = new PortalSecurity();

        const PortalSecurity.FilterFlag Filter = PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoSQL;

        string WhereExpr;

        string[] TempExpr;
        List<ContentTypeFieldDefInfo> FieldDef = null;
        Hashtable theList;

        // For time type
        DateTime TempDate;

        int QPos;
        double Amount;

        // The sb which builds the where clause
        var Query = new StringBuilder();

        QueryString = HttpUtility.UrlDecode(QueryString);

        // Get fields definition of this content type
        var fD = new ContentTypeFieldDefController();
        var CtInfo = ContentServices.ContentTypeController.GetContentType(pID, PortalID, PortalController.GetActivePortalLanguage(PortalID), false);

        if ((CtInfo != null))
        {
            FieldDef = fD.GetTypeFieldsByTypePath(CtInfo.TypePath, 0, PortalID, PortalController.GetActivePortalLanguage(PortalID));
        }

        theList = new Hashtable();

        // Devide Expression and split it
        var Expres = QueryString.Split('&');

        for (var k = 0; k < Expres.Length; k++)
        {
            WhereExpr = Expres[k];

            TempExpr = WhereExpr.Split('=');
            if (TempExpr.Length != 2)
            {
                continue;
            }

            if (LookupTables.LookupTable04 == null)
            {
                var Operators = new Dictionary<string, int>(8);
                Operators.Add(StringDecoder.rGmboZA89FE("", 1182552188), 0);
                Operators.Add(StringDecoder.rGmboZA89FE("", 1144700707), 1);
                Operators.Add(StringDecoder.rGmboZA89FE("", 729955400), 2);
                Operators.Add(StringDecoder.rGmboZA89FE("", 1275638611), 3);
                Operators.Add(StringDecoder.rGmboZA89FE("", 1054365027), 4);
                Operators.Add(StringDecoder.rGmboZA89FE("", 41951028), 5);
                Operators.Add(StringDecoder.rGmboZA89FE("", 72311550), 6);
                Operators.Add(StringDecoder.rGmboZA89FE("", 2046540777), 7);
                LookupTables.LookupTable04 = Operators;
            }

            int Operator;
            if (!LookupTables.LookupTable04.TryGetValue(TempExpr[0], out Operator))
            {
                // Field values are collected for the field search
                theList.Add(TempExpr[0], TempExpr[1]);
                continue;
            }

            // FIELD SEARCH OPERATORS
            switch (Operator)
            {
                case 0:
                    if (int.TryParse(TempExpr[1], out QPos))
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 2101242602) + TempExpr[1]);
                        Params[StringDecoder.rGmboZA89FE("", 257808817)] = TempExpr[1];
                    }
                    break;
                case 1:
                    if (TempExpr[1] != "")
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 364945301) + Sec.InputFilter(TempExpr[1], Filter) + StringDecoder.rGmboZA89FE("", 735450090));
                        Params[StringDecoder.rGmboZA89FE("", 1424901790)] = Sec.InputFilter(TempExpr[1], Filter);
                    }
                    break;
                case 2:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 440961980) + TempExpr[1] + StringDecoder.rGmboZA89FE("", 2052529434));
                    }
                    break;
                case 3:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 1817547498) + TempExpr[1] + StringDecoder.rGmboZA89FE("", 460911229));
                    }
                    break;
                case 4:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 380784609) + TempExpr[1] + StringDecoder.rGmboZA89FE("", 241394554));
                    }
                    break;
                case 5:
                    if (DateTime.TryParse(TempExpr[1], out TempDate))
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 872101055) + TempExpr[1] + StringDecoder.rGmboZA89FE("", 582682769));
                    }
                    break;
                case 6:
                    if (int.TryParse(TempExpr[1], out QPos))
                    {
                        Query.Append(StringDecoder.rGmboZA89FE("", 1185708903) + TempExpr[1]);
                    }
                    break;
                case 7:
                    Params[StringDecoder.rGmboZA89FE("", 516176062)] = TempExpr[1];

                    var Values = TempExpr[1].Split(',');
                    if (Values.Length > 0)
                    {
                        var Pairs = new StringBuilder(StringDecoder.rGmboZA89FE("", 910031093));

                        for (var i = 0; i < Values.Length; i++)
                        {
                            // Only allowed values are taken
                            if (StringDecoder.rGmboZA89FE("", 606220794).IndexOf(Values[i]) == -1)
                            {
                                continue;
                            }

                            if (i != Values.Length - 1)
                            {
                                Pairs.Append(StringDecoder.rGmboZA89FE("", 1809306647) + Values[i] + StringDecoder.rGmboZA89FE("", 1339452785));
                            }
                            else
                            {
                                Pairs.Append(StringDecoder.rGmboZA89FE("", 1881662083) + Values[i] + StringDecoder.rGmboZA89FE("", 1857443911));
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

                int FieldDefinitionId = Field.FieldDefinitionID;
                string FieldId = FieldDefinitionId.ToString();

                // Checks if Field is found in the query and skip to next field
                if (theList.ContainsKey(FieldId) == false)
                {
                    continue;
                }

                string FieldTypeKey = ContentTypeFieldDefController.GetFieldTypeKey(Field.SystemName, Field.IsLocalizable, Field.FieldType);
                if (FieldTypeKey == null)
                {
                    continue;
                }

                if (LookupTables.LookupTable05 == null)
                {
                    var FieldKinds = new Dictionary<string, int>(8);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 561746318), 0);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 1566786597), 1);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 1420050926), 2);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 1140943774), 3);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 221410798), 4);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 1901257874), 5);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 21697420), 6);
                    FieldKinds.Add(StringDecoder.rGmboZA89FE("", 1268078738), 7);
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
                        Query.Append(" AND cf_" + Field.ColumnName + " LIKE '%" + Sec.InputFilter(Convert.ToString(theList[FieldId]), Filter) + "%'");
                        break;
                    case 4:
                        TempExpr = Convert.ToString(theList[FieldId]).Trim().Split('|');
                        if (DateTime.TryParse(TempExpr[0], out TempDate))
                        {
                            Query.Append(" AND fs_" + Field.ColumnName + ">'|N:" + TempExpr[0] + "'");
                        }

                        if (TempExpr.Length == 2 && DateTime.TryParse(TempExpr[1], out TempDate))
                        {
                            Query.Append(" AND fs_" + Field.ColumnName + "<'|N:" + TempExpr[1] + "'");
                        }
                        break;
                    case 5:
                        TempExpr = Convert.ToString(theList[FieldId]).Trim().Split('|');
                        if (double.TryParse(TempExpr[0], out Amount))
                        {
                            Query.Append(" AND fs_" + Field.ColumnName + ">" + TempExpr[0]);
                        }

                        if (TempExpr.Length == 2 && double.TryParse(TempExpr[1], out Amount))
                        {
                            Query.Append(" AND fs_" + Field.ColumnName + "<" + TempExpr[1]);
                        }
                        break;
                    case 6:
                        TempExpr = Convert.ToString(theList[FieldId]).Trim().Split('|');
                        if (int.TryParse(TempExpr[0], out QPos))
                        {
                            Query.Append(" AND fs_" + Field.ColumnName + ">" + TempExpr[0]);
                        }

                        if (TempExpr.Length == 2 && int.TryParse(TempExpr[1], out QPos))
                        {
                            Query.Append(" AND fs_" + Field.ColumnName + "<" + TempExpr[1]);
                        }
                        break;
                    case 7:
                        if (Convert.ToString(theList[FieldId]) == StringDecoder.rGmboZA89FE("", 2107597515))
                        {
                            Query.Append(StringDecoder.rGmboZA89FE("", 1639098147) + Field.ColumnName + StringDecoder.rGmboZA89FE("", 1319108056));
                        }
                        else if (Convert.ToString(theList[FieldId]) == StringDecoder.rGmboZA89FE("", 1346074099))
                        {
                            Query.Append(StringDecoder.rGmboZA89FE("", 1090254660) + Field.ColumnName + StringDecoder.rGmboZA89FE("", 603697346));
                        }
                        break;
                }
            }
        }

        WhereExpr = Query.ToString().Trim();
        if (WhereExpr.StartsWith(StringDecoder.rGmboZA89FE("", 202531928)))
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
        Text = Text.Replace(StringDecoder.rGmboZA89FE("", 966653741), new PortalSettings().PortalName);
        return Text;
    }

    #endregion
}
