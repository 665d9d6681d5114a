namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// System level helpers.
    /// </summary>
    public static class SpcfSystem
    {
        /// <summary>
        /// Answers the given value as a plain object, for a following cast.
        /// </summary>
        public static object CastToObject(object value)
        {
            return value;
        }
    }
}
