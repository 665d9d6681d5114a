/*
 * Tests that once a CRUD delegate is installed on SpcfRepository, the repository's saves and
 * deletes reach it as recorded by RecordingCrudDelegate, in a fixed order and as Create, Update or
 * Delete. The delegate persists what it gets by giving ids and marking entities persisted, but it
 * never writes to the entity service's store. So the counts asserted afterwards reflect only what
 * was saved before the delegate was set.
 */
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    /// <summary>
    /// A caller's CRUD delegate: records each call as "Operation TypeName" and persists what it gets.
    /// </summary>
    public class RecordingCrudDelegate : ISpcfCrudDelegate
    {
        /// <summary>
        /// Each call adds one entry per entity, in call order. Tests compare the whole list, so the
        /// order in which the repository hands entities over is part of what they check.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// When set, every operation throws it before recording anything, so a failing call leaves
        /// Calls unchanged.
        /// </summary>
        public Exception Failure;

        public SpcfEntity[] Create(SpcfEntity[] entities)
        {
            return Persist("Create", entities);
        }

        public SpcfEntity[] Update(SpcfEntity[] entities)
        {
            return Persist("Update", entities);
        }

        /// <summary>
        /// Only records. Nothing is removed, which is why two customers still count at the end of
        /// the dynamic-type test.
        /// </summary>
        public void Delete(SpcfEntity[] entities)
        {
            Record("Delete", entities);
        }

        /// <summary>
        /// Gives each entity without an id a fresh one and marks it persisted, so an entity created
        /// through the delegate is no longer new afterwards. Answers the same array it got.
        /// </summary>
        private SpcfEntity[] Persist(string operation, SpcfEntity[] entities)
        {
            Record(operation, entities);
            foreach (SpcfEntity entity in entities)
            {
                if (entity.Id == null)
                {
                    EntityHelper.SetId(entity, SpcfUniqueId.GenerateRandomUniqueId());
                }
                EntityHelper.MarkPersisted(entity);
            }
            return entities;
        }

        /// <summary>
        /// Adds one entry per entity; for example, an array of two customers adds "Delete Customer"
        /// twice.
        /// </summary>
        private void Record(string operation, SpcfEntity[] entities)
        {
            if (Failure != null)
            {
                throw Failure;
            }
            foreach (SpcfEntity entity in entities)
            {
                Calls.Add(operation + " " + entity.EntityInfo.Definition.TypeName());
            }
        }
    }

    public class CrudDelegateTests : RepositoryTest
    {
        private readonly RecordingCrudDelegate mDelegate = new RecordingCrudDelegate();

        /// <summary>
        /// The delegate can be set only once: a second InitializeCrudDelegate answers false and
        /// leaves the first in place. Reading it before it is set throws.
        /// </summary>
        [Fact]
        public void CrudDelegateIsSetOnceAndRequiredBeforeUse()
        {
            Assert.False(SpcfRepository.IsCrudDelegateSet());
            Assert.Throws<SpcfNotInitializedException>(() => SpcfRepository.CrudDelegate);

            Assert.True(SpcfRepository.InitializeCrudDelegate(mDelegate));
            Assert.False(SpcfRepository.InitializeCrudDelegate(new RecordingCrudDelegate()));

            Assert.True(SpcfRepository.IsCrudDelegateSet());
            Assert.Same(mDelegate, SpcfRepository.CrudDelegate);
        }

        [Fact]
        public void NewOrderWithNewCustomerGoesToCreateForBoth()
        {
            // Set before the save, so the new order and its new customer both go to Create, order
            // first. The store stays empty, as the count of 0 shows.
            SpcfRepository.InitializeCrudDelegate(mDelegate);
            Order order = new Order(new Customer("Ada"));
            order.AddLine("pen");

            Assert.Same(order, mRepository.Save(order));

            Assert.Equal(new[] { "Create Order", "Create Customer" }, mDelegate.Calls);
            Assert.Equal(0, mRepository.Count(typeof(Order)));
        }

        [Fact]
        public void ChangedReferencedCustomerGoesToUpdate()
        {
            Order order = SavedOrder();
            ((Customer)order.GetProperty(Model.OrderCustomer)).SetProperty(Model.CustomerName, "Bob");
            // The order was saved before the delegate was set, so the order and its changed
            // customer are both existing entities and go to Update.
            SpcfRepository.InitializeCrudDelegate(mDelegate);

            mRepository.Save(order);

            Assert.Equal(new[] { "Update Order", "Update Customer" }, mDelegate.Calls);
        }

        [Fact]
        public void NewLineOfUnchangedOrderGoesToUpdateOfTheOrder()
        {
            Order order = SavedOrder();
            // Saving only the new line yields a single Update of its order and no call for the
            // line itself.
            SpcfRepository.InitializeCrudDelegate(mDelegate);
            Line line = order.AddLine("paper");

            Assert.Same(line, mRepository.Save(line));

            Assert.Equal(new[] { "Update Order" }, mDelegate.Calls);
        }

        [Fact]
        public void DynamicTypeGoesToCreateThenUpdateAndDeletesGoToDeleteOneByOne()
        {
            Customer ada = mRepository.Save(new Customer("Ada"));
            Customer bob = mRepository.Save(new Customer("Bob"));
            SpcfRepository.InitializeCrudDelegate(mDelegate);

            // The type's first save goes to Create and its second to Update. Delete of one
            // customer and then of two adds three entries.
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            mRepository.Save(ratingType);
            mRepository.Delete(ada);
            mRepository.Delete(new[] { ada, bob });

            Assert.False(ratingType.EntityInfo.IsNew());
            Assert.Equal(new[] { "Create SpcfDynamicEntityType", "Update SpcfDynamicEntityType", "Delete Customer", "Delete Customer",
                "Delete Customer" }, mDelegate.Calls);
            Assert.Equal(2, mRepository.Count(typeof(Customer)));
        }

        [Fact]
        public void FreestandingDynamicEntityIsSavedAndDeletedByTheEntityServiceACustomizingOneByTheDelegate()
        {
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            SpcfDynamicEntityType customerPlus = mRepository.Save(
                new SpcfDynamicEntityType("CustomerPlus", "Crm", 1) { CustomizedType = Model.CustomerType });
            // The rating's type customizes nothing, so its entity is stored and removed by the
            // entity service with no delegate call. CustomerPlus customizes Customer, so its
            // entity goes to Create.
            SpcfRepository.InitializeCrudDelegate(mDelegate);

            SpcfEntity rating = mRepository.Save(Model.NewRating(ratingType, 5));
            Assert.Same(rating, mRepository.FindByIdEager<SpcfEntity>(ratingType, rating.Id));
            mRepository.Delete(rating);

            Assert.Null(mRepository.FindByIdEager<SpcfEntity>(ratingType, rating.Id));
            Assert.Empty(mDelegate.Calls);

            mRepository.Save(new SpcfEntity(customerPlus));
            Assert.Equal(new[] { "Create CustomerPlus" }, mDelegate.Calls);
        }
    }
}
