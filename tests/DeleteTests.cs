using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class DeleteTests : RepositoryTest
    {
        [Fact]
        public void DeleteRemovesTheEntityWithItsCompositionChildrenAndExtensions()
        {
            Order order = SavedOrder();
            // The note is an extension of the order. The customer is only referenced, not
            // composed, so it survives the delete.
            mRepository.Save(new OrderNote(order));

            mRepository.Delete(order);

            Assert.Equal(0, mRepository.Count(typeof(Order)));
            Assert.Equal(0, mRepository.Count(typeof(Line)));
            Assert.Equal(0, mRepository.Count(typeof(OrderNote)));
            Assert.Equal(1, mRepository.Count(typeof(Customer)));
        }

        [Fact]
        public void DeleteRefusesCompositionChildWhichGoesBySavingItsParentAndNewEntityInGraph()
        {
            Order order = SavedOrder();
            Line line = order.Lines[0];

            // A composition child can't be deleted on its own. It goes once it is removed from its
            // parent and the parent is saved.
            Assert.Throws<SpcfInvalidOperationException>(() => mRepository.Delete(line));
            order.Lines.Remove(line);
            mRepository.Save(order);
            // The order's other line is still stored.
            Assert.Equal(1, mRepository.Count(typeof(Line)));
            Assert.Null(mRepository.FindByIdEager<Line>(typeof(Line), line.Id));

            order.SetProperty(Model.OrderCustomer, new Customer("Bob"));
            // The graph now holds an unsaved customer, so the delete is refused and the order
            // stays.
            Assert.Throws<SpcfInvalidOperationException>(() => mRepository.Delete(order));
            Assert.Equal(1, mRepository.Count(typeof(Order)));
        }

        [Fact]
        public void DeleteSeveralRemovesFreestandingDynamicEntitiesAtOnceAndOthersOneByOne()
        {
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            SpcfEntity[] ratings = mRepository.Save(new[] { Model.NewRating(ratingType, 1), Model.NewRating(ratingType, 2) });
            Order order = SavedOrder();
            Customer customer = (Customer)order.GetProperty(Model.OrderCustomer);

            mRepository.Delete(ratings);
            // The customer is deleted in the same call as the order that references it.
            mRepository.Delete(new SpcfEntity[] { customer, order });

            Assert.Equal(0, mRepository.FindEager<SpcfEntity>(ratingType).Size);
            Assert.Equal(0, mRepository.Count(typeof(Customer)));
            Assert.Equal(0, mRepository.Count(typeof(Line)));
        }

        [Fact]
        public void DeleteSeveralRefusesANewEntity()
        {
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            SpcfEntity saved = mRepository.Save(Model.NewRating(ratingType, 1));

            // The whole call is refused, and the already saved rating is kept as well.
            Assert.Throws<SpcfInvalidOperationException>(() => mRepository.Delete(new[] { saved, Model.NewRating(ratingType, 2) }));
            Assert.Equal(new[] { saved }, mRepository.FindEager<SpcfEntity>(ratingType));
        }

        [Fact]
        public void DeleteByIdRemovesStaticAndDynamicEntities()
        {
            Customer customer = mRepository.Save(new Customer("Ada"));
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            SpcfEntity rating = mRepository.Save(Model.NewRating(ratingType, 3));

            mRepository.Delete(typeof(Customer), customer.Id);
            mRepository.Delete(ratingType, rating.Id);
            // An id with no stored entity is ignored and does not throw.
            mRepository.Delete(typeof(Customer), SpcfUniqueId.GenerateRandomUniqueId());

            Assert.Equal(0, mRepository.Count(typeof(Customer)));
            Assert.Null(mRepository.FindByIdEager<SpcfEntity>(ratingType, rating.Id));

            // Deleting a dynamic type also removes its property definitions.
            mRepository.Delete(typeof(SpcfDynamicEntityType), ratingType.Id);
            Assert.Equal(0, mRepository.Count(typeof(SpcfDynamicEntityType)));
            Assert.Equal(0, mRepository.Count(typeof(SpcfDynamicPropertyDefinition)));
        }
    }
}
