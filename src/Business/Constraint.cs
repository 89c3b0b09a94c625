/*
 * Maps PROJCONSTRAINT rows. Each row ties a control type and a setting to one milestone, which is
 * a process state reference, and is keyed by CONSTRAINTKEY.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
    public interface IConstraint : IProjectComponent
    {
        CDRConstraintControlEnum ConstraintControlType { get; set; }
        IProcessState Milestone { get; set; }
        CDRConstraintsEnum Setting { get; set; }
    }

    // How one field or tab behaves while an application is at one milestone.
    [Table("PROJCONSTRAINT")]
    public class Constraint : BusinessObject, IConstraint
    {
        /// <summary>
        /// ConstraintKey is declared on the class only, not on IConstraint.
        /// </summary>
        [Column("CONSTRAINTKEY", Key = true)]
        public int ConstraintKey { get; set; }

        [Column("CONTROLTYPE")]
        public CDRConstraintControlEnum ConstraintControlType { get; set; }

        [Reference("PROCESSSTATEKEY")]
        public IProcessState Milestone { get { return GetRef<IProcessState>(); } set { SetRef(value); } }

        [Column("SETTING")]
        public CDRConstraintsEnum Setting { get; set; }

    }
}
