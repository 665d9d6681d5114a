using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;

namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.EntityServices
{
    /// <summary>
    /// Creates arrays of entities.
    /// </summary>
    public static class SpcfEntityArrayConstructor
    {
        /// <summary>
        /// A new array of n entities.
        /// </summary>
        public static T[] ConstructArrayOfEntities<T>(int n) where T : SpcfEntity
        {
            return new T[n];
        }
    }
}
