using System;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository
{
    /// <summary>
    /// Repository constants
    /// </summary>
    public sealed class SpcfRepositoryConstants
    {
        /// <summary>
        /// Repository param constant
        /// </summary>
        public const String Repository = "Repository";

        // solve the sonar critical error by making the constructor private
        // without this change the class is allowed to have public implicit constructor
        private SpcfRepositoryConstants() { }
    }
}
