using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query
{
    /// <summary>
    /// Criteria that select entities in a query.
    /// </summary>
    public interface ISpcfEntityCriteria
    {
        /// <summary>
        /// True when the entity is selected.
        /// </summary>
        bool Matches(SpcfEntity entity);
    }
}
