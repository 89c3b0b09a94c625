/*
 * Reads the inspection result codes an inspection type may be given, filtered through the type's
 * filter groups of one kind, and checks a single code against that list. ValidateFilterCode calls
 * GetFilterCodes and compares trimmed codes without regard to case. GetFilterCodes first reads the
 * type's groups, then returns either every result code in effect today or only the codes linked to
 * those groups.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.CDR
{
    public static class CDRUtils
    {
        // True when the result code is one of GetFilterCodes for the inspection type.
        public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType groupType, int inspectionTypeKey, string code, IAccessUser user)
        {
            // A null or blank code is invalid before any query runs.
            code = (code ?? "").Trim();
            if (code.Length == 0)
                return false;
            DataTable codes;
            // A failed read counts as an invalid code rather than an error.
            if (GetFilterCodes(family, groupType, inspectionTypeKey, user, out codes).HasFailed)
                return false;
            foreach (DataRow row in codes.Rows)
            {
                // Stored codes are trimmed and compared without regard to case, so a stored "RS "
                // matches "rs".
                if (string.Equals(Converter.CastToString(row["CODE"]).Trim(), code, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        // The result codes in effect today that the inspection type may get (columns CODE, DESCRIPTION,
        // ordered by code): those of the type's filter groups of that kind; all codes when the type has no
        // such group or one of its groups shows all codes.
        public static Result GetFilterCodes(CDRProductFamily family, CDRFilterCodeGroupType groupType, int inspectionTypeKey, IAccessUser user, out DataTable codes)
        {
            codes = null;
            try
            {
                string today = Converter.CastToString(ServerApplication.GetDateToday());
                // A code is in effect from EFFDT inclusive to EXPDT exclusive, and a null bound is
                // open. A code whose EXPDT is today is already excluded.
                const string inEffect = "(r.EFFDT IS NULL OR r.EFFDT <= @today) AND (r.EXPDT IS NULL OR r.EXPDT > @today)";
                DataTable groups = Db.Query(
                    "SELECT g.FILTERGROUPKEY, g.SHOWALLCODE FROM FILTERGROUP g " +
                    "JOIN FILTERGROUPINSPTYPE l ON l.FILTERGROUPKEY = g.FILTERGROUPKEY " +
                    "WHERE l.APPROJINSPTYPEKEY = @type AND g.GROUPTYPE = @kind",
                    "@type", inspectionTypeKey, "@kind", (int)groupType);
                // A type with no group of this kind gets every code, and any group flagged
                // SHOWALLCODE widens the list to every code as well.
                bool all = groups.Rows.Count == 0;
                foreach (DataRow g in groups.Rows)
                {
                    if (Converter.CastToBool(g["SHOWALLCODE"]))
                        all = true;
                }
                if (all)
                    codes = Db.Query("SELECT r.RESULT AS CODE, r.DESCRIPTION FROM PROJINSPRESULT r WHERE " + inEffect + " ORDER BY r.RESULT",
                        "@today", today);
                else
                    codes = Db.Query(
                        "SELECT DISTINCT r.RESULT AS CODE, r.DESCRIPTION FROM PROJINSPRESULT r " +
                        "JOIN PROJINSPRESULTGRPLINK k ON k.RESULT = r.RESULT " +
                        "JOIN FILTERGROUPINSPTYPE l ON l.FILTERGROUPKEY = k.FILTERGROUPKEY " +
                        "JOIN FILTERGROUP g ON g.FILTERGROUPKEY = k.FILTERGROUPKEY " +
                        "WHERE l.APPROJINSPTYPEKEY = @type AND g.GROUPTYPE = @kind AND " + inEffect + " ORDER BY r.RESULT",
                        "@type", inspectionTypeKey, "@kind", (int)groupType, "@today", today);
                return Result.Success;
            }
            catch (Exception ex)
            {
                // On failure, callers still get an empty table with the CODE and DESCRIPTION
                // columns, with the exception message in the failed result.
                codes = new DataTable();
                codes.Columns.Add("CODE");
                codes.Columns.Add("DESCRIPTION");
                return Result.Failure("Result codes cannot be read: " + ex.Message);
            }
        }
    }
}
