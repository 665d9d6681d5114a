namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// The modules of the architecture, named in exceptions.
    /// </summary>
    public sealed class SpcfArchitectureModuleEnum
    {
        /// <summary>
        /// The data access module.
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum DataAccess = new SpcfArchitectureModuleEnum(1);

        private readonly int mId;

        private SpcfArchitectureModuleEnum(int id)
        {
            mId = id;
        }

        /// <summary>
        /// The module's number.
        /// </summary>
        public int Id
        {
            get
            {
                return mId;
            }
        }
    }
}
