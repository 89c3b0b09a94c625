/*
 * Maps a named application group row of APPGROUP, keyed by APGROUPKEY, with its product family.
 * ProjectApplication reaches it through its APGROUPKEY reference.
 */
using Welririx.Core.Business;

namespace Welririx.CDR
{
    public interface IApplicationGroup : Welririx.CDR.Project.IProjectComponent
    {
        int ApplicationGroupKey { get; set; }
        string ApplicationGroupName { get; set; }
        CDRProductFamily ProductFamily { get; set; }
    }

    // A named group of applications.
    [Table("APPGROUP")]
    public class ApplicationGroup : BusinessObject, IApplicationGroup
    {
        [Column("APGROUPKEY", Key = true)]
        public int ApplicationGroupKey { get; set; }

        [Column("APGROUPNAME")]
        public string ApplicationGroupName { get; set; }

        [Column("PRODUCTFAMILY")]
        public CDRProductFamily ProductFamily { get; set; }
    }
}
