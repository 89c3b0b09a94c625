// Stand-in for the platform: the employee business object (table EMPLOYEE), the signed-in user's record.
using System.Data;

namespace Welririx.Core.Business
{
    public interface IEmployee : IBusinessObject
    {
        string EmployeeID { get; set; }
        string Name { get; set; }
        bool IsInspector { get; set; }
    }

    // Reading Name / IsInspector after EmployeeID was set to another id (e.g. by a page bind)
    // loads that employee first.
    [Table("EMPLOYEE")]
    public class Employee : BusinessObject, IEmployee
    {
        string name, loadedId;
        bool isInspector;

        [Column("EMPLOYEEID", Key = true)] public string EmployeeID { get; set; }
        [Column("NAME")] public string Name { get { Sync(); return name; } set { name = value; } }
        [Column("ISINSPECTOR")] public bool IsInspector { get { Sync(); return isInspector; } set { isInspector = value; } }
        [Reference("SUPERVISOR")] public IEmployee Supervisor { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        void Sync()
        {
            string id = (EmployeeID ?? "").Trim();
            if (id == (loadedId ?? "")) return;
            loadedId = id;
            if (id.Length == 0) { name = ""; isInspector = false; return; }
            if (LoadByKey().IsNoDataFound) { name = ""; isInspector = false; }
        }

        protected internal override void Fill(DataRow row)
        {
            base.Fill(row);
            loadedId = (EmployeeID ?? "").Trim();
        }

        public override Result Clear()
        {
            Result r = base.Clear();
            loadedId = "";
            return r;
        }

        public override Result Save()
        {
            loadedId = (EmployeeID ?? "").Trim();
            return base.Save();
        }
    }
}
