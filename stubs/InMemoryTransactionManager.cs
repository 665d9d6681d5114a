// Stand-in for the persistence subsystem's transactions: snapshots the in-memory store of an InMemoryEntityService.
using System.Collections.Generic;
using System.Linq;
using Intuit.Jalrato.Foundations.Component.Transaction;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;

namespace Intuit.Jalrato.Foundations.Stubs
{
    /// <summary>
    /// Stand-in transaction manager. Transactions nest; the outermost one snapshots the store, its commit drops the
    /// snapshot and a rollback restores it and ends the transaction.
    /// </summary>
    public class InMemoryTransactionManager : ISpcfTransactionManager
    {
        private readonly InMemoryEntityService mEntityService;
        private int mDepth;
        private List<KeyValuePair<SpcfUniqueId, SpcfEntity>> mSnapshot;

        /// <summary>
        /// Creates the manager over the service's store.
        /// </summary>
        public InMemoryTransactionManager(InMemoryEntityService entityService)
        {
            mEntityService = entityService;
        }

        /// <summary>
        /// Begins a transaction; the outermost one snapshots the store.
        /// </summary>
        public void Begin()
        {
            if (mDepth++ == 0)
            {
                mSnapshot = mEntityService.Entities.ToList();
            }
        }

        /// <summary>
        /// Commits the transaction last begun; the outermost commit drops the snapshot.
        /// </summary>
        public void Commit()
        {
            if (--mDepth == 0)
            {
                mSnapshot = null;
            }
        }

        /// <summary>
        /// Restores the store as the outermost transaction found it and ends the transaction; nothing when none is open.
        /// </summary>
        public void Rollback()
        {
            if (mDepth == 0)
            {
                return;
            }
            mEntityService.Entities.Clear();
            foreach (KeyValuePair<SpcfUniqueId, SpcfEntity> entry in mSnapshot)
            {
                mEntityService.Entities.Add(entry.Key, entry.Value);
            }
            mDepth = 0;
            mSnapshot = null;
        }
    }
}
