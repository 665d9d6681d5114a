using System;

namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
    /// <summary>
    /// Describes the class of an object.
    /// </summary>
    public sealed class SpcfClass
    {
        private readonly Type mType;

        private SpcfClass(Type type)
        {
            mType = type;
        }

        /// <summary>
        /// Describes the class of the given object.
        /// </summary>
        public static SpcfClass CreateInstance(object obj)
        {
            return new SpcfClass(obj.GetType());
        }

        /// <summary>
        /// The full name of the given type.
        /// </summary>
        public static string GetFullName(Type type)
        {
            return type.FullName;
        }

        /// <summary>
        /// The full name of the class.
        /// </summary>
        public string FullName
        {
            get
            {
                return mType.FullName;
            }
        }
    }
}
