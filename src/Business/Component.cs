using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
    // Every project business component (BusinessObject implements it).
    public interface IProjectComponent : IBusinessObject
    {
    }

    // Every project business collection (BusinessCollection<T> implements it).
    public interface IProjectCollection<T> : IBusinessCollection<T> where T : class
    {
    }
}
