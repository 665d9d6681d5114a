/*
 * Checks SpcfObjectGraphResolver and SpcfObjectGraphMatcher on small order graphs. The resolver,
 * built from a root or an array, reports which ids are new or updated and which entities a save or
 * a delete must touch; the matcher walks the same graph and separates new entities, visited saved
 * entities and entities by class. Each test first inspects an unsaved graph, then saves or changes
 * it and builds a new resolver or matcher to see the changed states.
 */
using System.Linq;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class GraphTests : RepositoryTest
    {
        [Fact]
        public void ResolverAnswersNewAndUpdatedIdsAndAllEntitiesForSave()
        {
            Customer customer = new Customer("Ada");
            Order order = new Order(customer);
            order.AddLine("pen");
            // The graph here is the order, its customer and one new line.
            SpcfObjectGraphResolver newGraph = new SpcfObjectGraphResolver(order);

            SpcfCollection<string> newIds = newGraph.GetResolvedNew(SpcfRepository.SaveOperation);

            // Only the order and customer ids come back, in that order; the new pen line is not
            // listed.
            Assert.Equal(new[] { order.Id.ToString(), customer.Id.ToString() }, newIds);
            Assert.Equal(new SpcfEntity[] { order, customer }, newGraph.GetResolvedAll(SpcfRepository.SaveOperation));

            mRepository.Save(customer);
            mRepository.Save(order);
            // Renaming the saved customer makes it the only updated entity, and nothing in the
            // graph counts as new any more.
            customer.SetProperty(Model.CustomerName, "Bob");
            SpcfObjectGraphResolver changedGraph = new SpcfObjectGraphResolver(order);
            Assert.Equal(new[] { customer.Id.ToString() }, changedGraph.GetResolvedUpdated(SpcfRepository.SaveOperation));
            Assert.Equal(0, changedGraph.GetResolvedNew(SpcfRepository.SaveOperation).Size);
        }

        [Fact]
        public void ResolverAnswersAllEntitiesForDeleteAndRefusesANewOne()
        {
            Order order = SavedOrder();
            Customer customer = (Customer)order.GetProperty(Model.OrderCustomer);

            SpcfObjectGraphResolver graph = new SpcfObjectGraphResolver(order);
            // For an unchanged graph a save needs nothing, while a delete needs the order and its
            // customer; the saved lines are not listed.
            Assert.Empty(graph.GetResolvedAll(SpcfRepository.SaveOperation));
            Assert.Equal(new SpcfEntity[] { order, customer }, graph.GetResolvedAll(SpcfRepository.DeleteOperation));

            // Once the order holds a new line and a new customer, resolving for delete is refused.
            order.AddLine("paper");
            order.SetProperty(Model.OrderCustomer, new Customer("Bob"));
            Assert.Throws<SpcfInvalidOperationException>(
                () => new SpcfObjectGraphResolver(order).GetResolvedAll(SpcfRepository.DeleteOperation));
        }

        [Fact]
        public void ResolverFlagsDuplicatesInPrunedInitialEntities()
        {
            Customer customer = new Customer("Ada");
            Order order = new Order(customer);
            Customer other = new Customer("Bob");

            // The flag is set on customer, which is reachable from the earlier order, and on the
            // repeated order; other stands alone and stays false, while the input order is kept.
            SpcfArrayList<SpcfPair<bool, SpcfEntity>> pruned =
                new SpcfObjectGraphResolver(new SpcfEntity[] { order, other, customer, order }).PrunedInitialEntities;

            Assert.Equal(new[] { false, false, true, true }, pruned.Select(pair => pair.KeyItem));
            Assert.Equal(new SpcfEntity[] { order, other, customer, order }, pruned.Select(pair => pair.ValueItem));
            // A null element is refused when the resolver is built.
            Assert.Throws<SpcfArgumentNullException>(() => new SpcfObjectGraphResolver(new SpcfEntity[] { order, null }));
        }

        [Fact]
        public void MatcherAnswersNewEntitiesIdsTempIdsAndEntitiesByClass()
        {
            Customer customer = new Customer("Ada");
            Order order = new Order(customer);
            Line pen = order.AddLine("pen");
            Line ink = order.AddLine("ink");

            SpcfObjectGraphMatcher newGraph = new SpcfObjectGraphMatcher(order);
            // In an unsaved graph every entity is new, listed order, customer, then the lines in
            // list order; all are tracked by temp id and none as visited.
            Assert.Equal(new SpcfEntity[] { order, customer, pen, ink }, newGraph.NewEntities);
            Assert.Equal(new[] { order.TempId, customer.TempId, pen.TempId, ink.TempId }, newGraph.VisitedEntityTempIds);
            Assert.Empty(newGraph.VisitedEntities);

            mRepository.Save(customer);
            mRepository.Save(order);
            // After saving the customer and the order (which stores its lines too), nothing is new
            // and only the order and customer count as visited; the lines are reached by class but
            // not by GetVisitedEntityById.
            SpcfObjectGraphMatcher savedGraph = new SpcfObjectGraphMatcher(order);
            Assert.Empty(savedGraph.NewEntities);
            Assert.Equal(new SpcfEntity[] { order, customer }, savedGraph.VisitedEntities);
            Assert.Equal(new[] { pen, ink }, savedGraph.GetEntitiesByClass(typeof(Line)));
            // A class absent from the graph gives null, not an empty collection.
            Assert.Null(savedGraph.GetEntitiesByClass(typeof(OrderNote)));
            Assert.Same(customer, savedGraph.GetVisitedEntityById(customer.Id.ToString()));
            Assert.Null(savedGraph.GetVisitedEntityById(pen.Id.ToString()));
            // The static form takes the root directly and gives the same per-class lists as an
            // instance.
            Assert.Equal(new SpcfEntity[] { order }, SpcfObjectGraphMatcher.GetAllEntitiesByClass(order, typeof(Order)));
            Assert.Equal(new[] { pen, ink }, SpcfObjectGraphMatcher.GetAllEntitiesByClass(order, typeof(Line)));
        }
    }
}
