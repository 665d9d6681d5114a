namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// Validates method parameters.
    /// </summary>
    public static class SpcfParamValidator
    {
        /// <summary>
        /// Throws <see cref="SpcfArgumentNullException"/> when the value is null.
        /// </summary>
        public static void CheckIsNotNull(object value, string name, int code, int subCode, int moduleId)
        {
            if (value == null)
            {
                throw new SpcfArgumentNullException(name, code, subCode, moduleId);
            }
        }
    }
}
