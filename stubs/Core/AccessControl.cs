// Stand-in for the platform: access control (signed-in user, rights from tables ACCESSITEM / ACCESSRIGHT).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
    public interface IAccessUser
    {
        Employee Employee { get; }
        UserInfo UserInfo { get; }
        Provider GetProvider();
        bool HasAccess(params string[] path);
        bool HaveAccRight(string path);
        bool HaveAccRight(string path, string statusPath);
        int GetAccessId(string[] path, out Result result);
        Result GetAccPath(int accessId, ref string path);
        bool HasPurchasedServerLicense(string product);
    }

    public class UserInfo
    {
        public Provider UsersDefaultProvider { get; set; }
        public IAccessUser User { get; set; }
    }

    public static class AccessUserExtensions
    {
        // The `out` form of GetAccPath some callers use.
        public static Result GetAccPath(this IAccessUser user, int accessId, out string path)
        {
            path = null;
            return user.GetAccPath(accessId, ref path);
        }
    }

    public class AccessUser : IAccessUser
    {
        public const string SessionKey = "EmployeeID";

        readonly Provider provider = new Provider();

        public Employee Employee { get; private set; }
        public UserInfo UserInfo { get; private set; }
        public string EmployeeID { get { return Employee == null ? null : Employee.EmployeeID; } }

        AccessUser() { }

        // The employee with that id, or null when there is none.
        public static AccessUser Load(string employeeId)
        {
            if (string.IsNullOrWhiteSpace(employeeId)) return null;
            employeeId = employeeId.Trim();
            var user = new AccessUser();
            var emp = new Employee();
            emp.CurrentUser = user;
            emp.EmployeeID = employeeId;
            Result r = emp.LoadByKey();
            if (r.HasFailed || r.IsNoDataFound || !emp.IsLoaded) return null;
            user.Employee = emp;
            user.UserInfo = new UserInfo { UsersDefaultProvider = user.provider, User = user };
            return user;
        }

        // The employee signed in to the current web session (Session["EmployeeID"]), or null.
        public static AccessUser Current
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx == null || ctx.Session == null) return null;
                string id = ctx.Session[SessionKey] as string;
                if (string.IsNullOrEmpty(id)) return null;
                const string itemKey = "Welririx.Core.AccessControl.AccessUser.Current";
                var cached = ctx.Items[itemKey] as AccessUser;
                if (cached != null && cached.EmployeeID == id) return cached;
                AccessUser user = Load(id);
                ctx.Items[itemKey] = user;
                return user;
            }
        }

        public Provider GetProvider() { return provider; }

        static string JoinPath(params string[] segments)
        {
            if (segments == null) return "";
            return string.Join("/", segments.Select(s => (s ?? "").Trim()));
        }

        static string NormalizePath(string path)
        {
            if (path == null) return "";
            var parts = path.Split('/').Select(s => s.Trim()).ToList();
            // drop empty segments produced by duplicate, leading or trailing slashes
            return string.Join("/", parts.Where(s => s.Length > 0));
        }

        bool IsGranted(string path)
        {
            if (Employee == null) return false;
            object n = Db.Scalar(
                "SELECT COUNT(*) FROM ACCESSITEM i JOIN ACCESSRIGHT r ON r.ACCESSID = i.ACCESSID " +
                "WHERE i.PATH = @path COLLATE NOCASE AND r.EMPLOYEEID = @emp",
                "@path", path, "@emp", Employee.EmployeeID);
            return Converter.CastToInt(n) > 0;
        }

        // Every path given must be defined and granted.
        public bool HasAccess(params string[] path) { return IsGranted(NormalizePath(JoinPath(path))); }

        public bool HaveAccRight(string path) { return IsGranted(NormalizePath(path)); }

        // A right together with its status right: both must be defined and granted.
        public bool HaveAccRight(string path, string statusPath)
        {
            return HaveAccRight(path) && HaveAccRight(statusPath);
        }

        public int GetAccessId(string[] path, out Result result)
        {
            string p = NormalizePath(JoinPath(path));
            object id = Db.Scalar("SELECT ACCESSID FROM ACCESSITEM WHERE PATH = @path COLLATE NOCASE", "@path", p);
            if (id == null || id is DBNull)
            {
                result = new Result(this, (long)BaseErrors.ACCESS_PATH_NOT_DEFINED, ResultSeverity.Error, "Access path not defined: " + p);
                return 0;
            }
            result = Result.Success;
            return Converter.CastToInt(id);
        }

        public Result GetAccPath(int accessId, ref string path)
        {
            object p = Db.Scalar("SELECT PATH FROM ACCESSITEM WHERE ACCESSID = @id", "@id", accessId);
            if (p == null || p is DBNull)
                return new Result(this, (long)BaseErrors.ACCESS_PATH_NOT_DEFINED, ResultSeverity.Error, "Access id not defined: " + accessId);
            path = (string)p;
            return Result.Success;
        }

        // Licence check: the stand-in owns no licences, so it always refuses.
        public bool HasPurchasedServerLicense(string product) { return false; }

        public override string ToString() { return EmployeeID ?? "(nobody)"; }
    }
}
