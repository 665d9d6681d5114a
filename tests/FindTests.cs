/*
 * Exercises the repository's read side: each FindById overload, the type and criteria forms of
 * FindLazy and FindEager, Count, the ISpcfProxyInfo answers for plain entities, and how
 * SpcfEntityManager exposes the components RepositoryTest registered. Criteria adapts a function
 * to ISpcfEntityCriteria so a test can filter, or throw, with a lambda.
 */
using System;
using Intuit.Jalrato.Foundations.Component.Factory;
using Intuit.Jalrato.Foundations.Component.Transaction;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Exception;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    /// <summary>
    /// Criteria of a test, from a function.
    /// </summary>
    public class Criteria : ISpcfEntityCriteria
    {
        /// <summary>
        /// Matches calls this function with each entity it is asked about; any exception it throws
        /// leaves Matches, which FailureTests uses to inject query failures.
        /// </summary>
        private readonly Func<SpcfEntity, bool> mMatches;

        public Criteria(Func<SpcfEntity, bool> matches)
        {
            mMatches = matches;
        }

        public bool Matches(SpcfEntity entity)
        {
            return mMatches(entity);
        }
    }

    public class FindTests : RepositoryTest
    {
        [Fact]
        public void FindByIdInEachFormAnswersTheStoredEntityOrNull()
        {
            // SavedOrder stores a customer, this order and two lines.
            Order order = SavedOrder();
            SpcfList<SpcfPath> paths = SpcfArrayList<SpcfPath>.CreateInstance();

            // Assert.Same shows every overload answers the stored instance itself.
            Assert.Same(order, mRepository.FindByIdLazy<Order>(typeof(Order), order.Id));
            Assert.Same(order, mRepository.FindByIdLazy<Order>(typeof(Order), order.Id, paths));
            Assert.Same(order, mRepository.FindByIdLazy<Order>(typeof(Order), order.Id,
                SpcfEntityEnumerations.SpcfDynamicValuesLoadMode.All, paths));
            Assert.Same(order, mRepository.FindByIdEager<Order>(typeof(Order), order.Id));
            // The order's id asked for under the Customer type gives null, so the lookup depends
            // on the type as well as the id.
            Assert.Null(mRepository.FindByIdEager<SpcfEntity>(typeof(Customer), order.Id));
        }

        [Fact]
        public void FindManyInEachFormAndCount()
        {
            Order order = SavedOrder();
            Customer bob = mRepository.Save(new Customer("Bob"));
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            SpcfEntity rating = mRepository.Save(Model.NewRating(ratingType, 2));
            // After this setup the store holds two customers (Ada from SavedOrder and Bob), one
            // order, two lines, one rating type and one rating.
            Criteria isBob = new Criteria(entity => "Bob".Equals(entity.GetProperty(Model.CustomerName)));

            Assert.Equal(2, mRepository.FindLazy<Customer>(typeof(Customer)).Size);
            // An empty path list still finds both lines of the saved order.
            Assert.Equal(2, mRepository.FindLazy<Line>(typeof(Line), SpcfArrayList<SpcfPath>.CreateInstance()).Size);
            Assert.Equal(new[] { bob }, mRepository.FindLazy<Customer>(isBob));
            Assert.Equal(new[] { order }, mRepository.FindEager<Order>(typeof(Order)));
            Assert.Equal(new[] { bob }, mRepository.FindEager<SpcfEntity>(isBob));
            // Passing a dynamic entity type finds only the freestanding entities of that type.
            Assert.Equal(new[] { rating }, mRepository.FindEager<SpcfEntity>(ratingType));
            Assert.Equal(2, mRepository.Count(typeof(Customer)));
        }

        [Fact]
        public void ProxyInfoAnswersForPlainEntities()
        {
            // The repository object itself implements ISpcfProxyInfo.
            ISpcfProxyInfo proxyInfo = (ISpcfProxyInfo)mRepository;
            Order order = SavedOrder();

            Assert.Equal(typeof(Order), proxyInfo.GetActualType(order));
            Assert.Same(order, proxyInfo.GetActualObject(order));
            Assert.True(proxyInfo.IsInitialized(order));
            // SpcfPartialLoadException counts as a lazy initialization failure; an unrelated
            // exception type does not.
            Assert.True(proxyInfo.IsLazyInitializationException(new SpcfPartialLoadException("not loaded")));
            Assert.False(proxyInfo.IsLazyInitializationException(new InvalidOperationException()));
        }

        [Fact]
        public void EntityManagerAnswersTheRegisteredComponents()
        {
            // This is the transaction manager registered by the RepositoryTest constructor.
            ISpcfTransactionManager transactionManager = SpcfComponentFactory.Instance.GetComponent<ISpcfTransactionManager>("TransactionManager");

            Assert.IsType<SpcfRepository>(mRepository);
            // The entity manager's repository is the same instance registered under
            // SpcfRepositoryConstants.Repository.
            Assert.Same(SpcfComponentFactory.Instance.GetComponent<ISpcfRepository>(SpcfRepositoryConstants.Repository), mRepository);
            Assert.Same(transactionManager, SpcfEntityManager.TransactionManager);
        }
    }
}
