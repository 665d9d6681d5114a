using System.Collections.Concurrent;

namespace Intuit.Jalrato.Foundations.Component.Factory
{
    /// <summary>
    /// The process's registry of named components. A host registers the components; their users get them by name.
    /// </summary>
    public sealed class SpcfComponentFactory
    {
        private static readonly SpcfComponentFactory sInstance = new SpcfComponentFactory();

        private readonly ConcurrentDictionary<string, object> mComponents = new ConcurrentDictionary<string, object>();

        private SpcfComponentFactory()
        {
        }

        /// <summary>
        /// The one factory of the process.
        /// </summary>
        public static SpcfComponentFactory Instance
        {
            get
            {
                return sInstance;
            }
        }

        /// <summary>
        /// Registers the component under the name, replacing any component registered under it.
        /// </summary>
        public void RegisterComponent(string name, object component)
        {
            mComponents[name] = component;
        }

        /// <summary>
        /// The component registered under the name.
        /// </summary>
        public T GetComponent<T>(string name)
        {
            return (T)mComponents[name];
        }
    }
}
