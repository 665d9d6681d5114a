namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// An entity type defined at run time in a version of a model.
    /// </summary>
    public class SpcfDynamicEntityType : SpcfEntityType
    {
        private readonly string mModelName;
        private readonly int mModelVersion;
        private SpcfAbstractEntityType mCustomizedType;

        /// <summary>
        /// Creates the type with its name, model name and model version.
        /// </summary>
        public SpcfDynamicEntityType(string name, string modelName, int modelVersion) : base(name, null)
        {
            mModelName = modelName;
            mModelVersion = modelVersion;
        }

        /// <summary>
        /// Name of the model the type belongs to.
        /// </summary>
        public string ModelName
        {
            get
            {
                return mModelName;
            }
        }

        /// <summary>
        /// Version of the model the type belongs to.
        /// </summary>
        public int ModelVersion
        {
            get
            {
                return mModelVersion;
            }
        }

        /// <summary>
        /// The static type this type customizes; null when freestanding.
        /// </summary>
        public SpcfAbstractEntityType CustomizedType
        {
            get
            {
                return mCustomizedType;
            }
            set
            {
                mCustomizedType = value;
            }
        }
    }
}
