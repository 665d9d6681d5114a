using Intuit.Jalrato.Foundations.Subsystem.DataAccess;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling;
using Intuit.Jalrato.Foundations.Primary.Logging;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository
{
    /// <summary>
    /// Interface for SPCF crud delegate
    /// </summary>
    public interface ISpcfCrudDelegate
    {
        /// <summary>
        /// Creates the entities provided in the argument
        /// </summary>
        /// <param name="entities">Entities to be created</param>
        /// <returns>List of Created entities</returns>
        SpcfEntity[] Create(SpcfEntity[] entities);

        /// <summary>
        /// Updates the entity provided in the argument
        /// </summary>
        /// <param name="entities">Entities to updated</param>
        /// <returns>List of Updated entities</returns>
        SpcfEntity[] Update(SpcfEntity[] entities);

        /// <summary>
        /// Deletes the entity provided in the argument
        /// </summary>
        /// <param name="entities">Entities to deleted</param>
        void Delete(SpcfEntity[] entities);
    }
}
