using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Collection
{
    /// <summary>
    /// A list of data answered by the persistence subsystem.
    /// </summary>
    public interface ISpcfDataList<T> : IEnumerable<T>
    {
    }
}
