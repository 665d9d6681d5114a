using System;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// Array helpers.
    /// </summary>
    public static class SpcfArraysUtil
    {
        /// <summary>
        /// Copies length elements from the source array to the destination array.
        /// </summary>
        public static void Copy(Array src, int srcIndex, Array dest, int destIndex, int length)
        {
            Array.Copy(src, srcIndex, dest, destIndex, length);
        }
    }
}
