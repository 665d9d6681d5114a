namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Enumerations of the entity model.
    /// </summary>
    public static class SpcfEntityEnumerations
    {
        /// <summary>
        /// Which dynamic property values a query loads.
        /// </summary>
        public enum SpcfDynamicValuesLoadMode
        {
            /// <summary>
            /// No dynamic values.
            /// </summary>
            None,

            /// <summary>
            /// All dynamic values.
            /// </summary>
            All
        }
    }
}
