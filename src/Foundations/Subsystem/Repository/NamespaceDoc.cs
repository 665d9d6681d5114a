using System;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository {

    /// <summary>
    /// Namespace Documentation.
    /// <para>
    /// <b>Component Version:</b> ComponentVersion.JavaImmutableType= 3.1.2.2.
    /// </para>
    /// </summary>
	class NamespaceDoc{
		/// <summary>
		/// Constructor.
		/// </summary>
		public NamespaceDoc(){ }
	}
}
