namespace Intuit.Jalrato.Foundations.Subsystem.Repository {
    using Intuit.Jalrato.Foundations.Component.Factory;
    using Intuit.Jalrato.Foundations.Component.Transaction;
    using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;

    /// <summary>
    /// Class that provides access to <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.ISpcfRepository" /> and <see cref="Intuit.Jalrato.Foundations.Component.Transaction.ISpcfTransactionManager" /> components.
    /// </summary>
    /// <since>    CORE 1.4 </since>
    public class SpcfEntityManager {

		private ISpcfRepository mRepository;

        /// <summary> 
        /// Constructor.
        /// Talks to <see cref="Intuit.Jalrato.Foundations.Component.Factory.SpcfComponentFactory" /> to get the repository as a
        /// component named "Repository".
        /// </summary>
		public SpcfEntityManager(){
			// The repository is resolved only once, here, so each manager keeps the component it
			// got at construction even if the factory later returns another.
			mRepository = SpcfComponentFactory.Instance.GetComponent<ISpcfRepository>("Repository");
		}

        /// <summary>
        /// Getter for the Repository component.
        /// </summary>
        /// <value> <see cref="Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity.ISpcfRepository" />  </value>
        virtual public ISpcfRepository Repository {
            get {
                // Returns the instance fixed in the constructor.
                return mRepository;
            }
        }

        /// <summary> 
        /// Getter for the TransactionManager component.
        /// </summary>
        /// <value> <see cref="Intuit.Jalrato.Foundations.Component.Transaction.ISpcfTransactionManager" />  </value>
        public static ISpcfTransactionManager TransactionManager  {
			get {
                // Asks the factory on every read and caches nothing here, so the result follows
                // whatever the factory currently returns for "TransactionManager".
                return SpcfComponentFactory.Instance.GetComponent<ISpcfTransactionManager>("TransactionManager");
            }
		}
	}
}
