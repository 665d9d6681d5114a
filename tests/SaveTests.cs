/*
 * Checks what each kind of save stores and returns: a static entity, a composition child, an
 * extension, a dynamic type, a freestanding dynamic entity and arrays mixing them. Each save
 * answers the same instances it was given, no longer new, and counts and finds afterwards show
 * what reached the store. The last test shows that a graph holding an entity twice is refused and
 * leaves nothing stored.
 */
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class SaveTests : RepositoryTest
    {
        [Fact]
        public void SaveStaticEntityStoresItWithAnId()
        {
            Customer customer = new Customer("Ada");

            // Save answers the instance passed in, now holding an id and no longer new.
            Customer saved = mRepository.Save(customer);

            Assert.Same(customer, saved);
            Assert.NotNull(saved.Id);
            Assert.False(saved.EntityInfo.IsNew());
            Assert.Same(customer, mRepository.FindByIdEager<Customer>(typeof(Customer), saved.Id));
        }

        [Fact]
        public void SaveCompositionChildSavesItsRootParentAndAnswersTheChild()
        {
            Order order = SavedOrder();
            // Saving a child line is expected to save the order it belongs to as well, raising the
            // order's version by one.
            int version = order.Version;
            Line line = order.AddLine("paper");

            Line saved = mRepository.Save(line);

            Assert.Same(line, saved);
            Assert.False(line.EntityInfo.IsNew());
            Assert.Equal(version + 1, order.Version);
            // The two lines from SavedOrder plus the new one make three.
            Assert.Equal(3, mRepository.Count(typeof(Line)));
        }

        [Fact]
        public void SaveExtensionSavesItsExtendedEntityAndAnswersTheExtension()
        {
            // Only the customer is saved here; the order stays new until the note that extends it
            // is saved.
            Order order = new Order(mRepository.Save(new Customer("Ada")));
            OrderNote note = new OrderNote(order);

            OrderNote saved = mRepository.Save(note);

            Assert.Same(note, saved);
            Assert.False(order.EntityInfo.IsNew());
            Assert.False(note.EntityInfo.IsNew());
            Assert.Equal(1, mRepository.Count(typeof(OrderNote)));
            Assert.Same(order, mRepository.FindByIdLazy<Order>(typeof(Order), order.Id));
        }

        [Fact]
        public void SaveDynamicEntityTypeAndFreestandingDynamicEntity()
        {
            SpcfDynamicEntityType ratingType = mRepository.Save(Model.NewRatingType());
            SpcfEntity rating = mRepository.Save(Model.NewRating(ratingType, 5));

            Assert.False(ratingType.EntityInfo.IsNew());
            Assert.Same(ratingType, mRepository.FindByIdLazy<SpcfDynamicEntityType>(typeof(SpcfDynamicEntityType), ratingType.Id));
            Assert.False(rating.EntityInfo.IsNew());
            // A freestanding entity is found by its dynamic type rather than by a class.
            Assert.Same(rating, mRepository.FindByIdEager<SpcfEntity>(ratingType, rating.Id));
        }

        [Fact]
        public void SaveSeveralAnswersMixedEntitiesInInputOrder()
        {
            SpcfDynamicEntityType ratingType = Model.NewRatingType();
            SpcfEntity rating = Model.NewRating(ratingType, 4);
            Customer customer = new Customer("Ada");
            SpcfEntity[] entities = { customer, ratingType, rating };

            // One call saves a static entity, a dynamic type and an entity of that type, answered
            // in input order.
            SpcfEntity[] saved = mRepository.Save(entities);

            Assert.Equal(entities, saved);
            Assert.All(saved, entity => Assert.False(entity.EntityInfo.IsNew()));

            SpcfEntity[] ratings = { Model.NewRating(ratingType, 1), Model.NewRating(ratingType, 2) };
            Assert.Equal(ratings, mRepository.Save(ratings));
            SpcfDynamicEntityType[] types = { new SpcfDynamicEntityType("A", "M", 1), new SpcfDynamicEntityType("B", "M", 1) };
            Assert.Equal(types, mRepository.Save(types));
            // The first rating and these two make three of the type; ratingType, A and B make
            // three dynamic types.
            Assert.Equal(3, mRepository.FindEager<SpcfEntity>(ratingType).Size);
            Assert.Equal(3, mRepository.Count(typeof(SpcfDynamicEntityType)));
        }

        [Fact]
        public void SaveSeveralRefusesAnEntityThatStandsTwiceInTheGraphClosure()
        {
            Customer customer = new Customer("Ada");
            Order order = new Order(customer);

            // customer is reachable from order, so listing both is refused, and nothing, not even
            // the order, is left stored.
            Assert.Throws<SpcfInvalidOperationException>(() => mRepository.Save(new SpcfEntity[] { order, customer }));
            Assert.Equal(0, mRepository.Count(typeof(Order)));
        }
    }
}
