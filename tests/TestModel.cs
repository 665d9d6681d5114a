/*
 * Defines the entity model the tests share and the base class that wires the repository for each
 * test. Model builds the static types and their property definitions in field initializers;
 * Customer, Order, Line and OrderNote are entity classes bound to them. RepositoryTest registers a
 * new entity service, transaction manager and repository with the component factory in its
 * constructor, and Dispose clears the repository's static CRUD delegate, so each test starts from
 * a fresh store with no delegate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Intuit.Jalrato.Foundations.Component.Factory;
using Intuit.Jalrato.Foundations.Stubs;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    /// <summary>
    /// The caller's static entity types: an order of composition lines that refers to a customer, and a note that
    /// extends an order.
    /// </summary>
    public static class Model
    {
        public static readonly SpcfEntityType CustomerType = new SpcfEntityType("Customer", typeof(Customer));
        /// <summary>
        /// Static initializers run in text order, so each type field must be declared above any
        /// definition that refers to it.
        /// </summary>
        public static readonly SpcfAbstractPropertyDefinition CustomerName = Add(CustomerType, new SpcfAbstractPropertyDefinition("Name"));

        public static readonly SpcfEntityType OrderType = new SpcfEntityType("Order", typeof(Order));
        public static readonly SpcfEntityType LineType = new SpcfEntityType("Line", typeof(Line));
        public static readonly SpcfAbstractPropertyDefinition OrderCustomer = Add(OrderType, new SpcfAbstractPropertyDefinition("Customer", CustomerType));
        public static readonly SpcfAbstractPropertyDefinition OrderLines = Add(OrderType, new SpcfAbstractPropertyDefinition("Lines", LineType));
        /// <summary>
        /// This composition definition is what ties a line to its order, so that saving a line also
        /// saves the order.
        /// </summary>
        public static readonly SpcfCompositionPropertyDefinition LineOrder = Add(LineType, new SpcfCompositionPropertyDefinition("Order", OrderType));
        public static readonly SpcfAbstractPropertyDefinition LineProduct = Add(LineType, new SpcfAbstractPropertyDefinition("Product"));

        /// <summary>
        /// An OrderNote extends an order and is therefore built from the order it extends.
        /// </summary>
        public static readonly SpcfEntityType NoteType = new SpcfEntityType("OrderNote", typeof(OrderNote)) { ExtendedType = OrderType };

        /// <summary>
        /// The default set that RepositoryTest hands to the entity service.
        /// </summary>
        public static readonly SpcfAbstractEntityType[] StaticTypes = { CustomerType, OrderType, LineType, NoteType };

        /// <summary>
        /// Adds the definition to the type's list and returns it with its own type, so a field can
        /// be declared and registered in one initializer.
        /// </summary>
        public static T Add<T>(SpcfAbstractEntityType type, T definition) where T : SpcfAbstractPropertyDefinition
        {
            type.PropertyDefinitions.Add(definition);
            return definition;
        }

        /// <summary>
        /// A new dynamic type of the model "Survey" with one dynamic property, "Score".
        /// </summary>
        public static SpcfDynamicEntityType NewRatingType()
        {
            SpcfDynamicEntityType rating = new SpcfDynamicEntityType("Rating", "Survey", 1);
            Add(rating, new SpcfDynamicPropertyDefinition("Score"));
            return rating;
        }

        /// <summary>
        /// A new freestanding dynamic entity of the type with the score.
        /// </summary>
        public static SpcfEntity NewRating(SpcfDynamicEntityType type, int score)
        {
            SpcfEntity rating = new SpcfEntity(type);
            // Index 0 is Score for types from NewRatingType; a type with no definitions would make
            // this call fail.
            rating.SetProperty(type.PropertyDefinitions.GetItem(0), score);
            return rating;
        }
    }

    public class Customer : SpcfEntity
    {
        public Customer(string name) : base(Model.CustomerType)
        {
            SetProperty(Model.CustomerName, name);
        }
    }

    public class Order : SpcfEntity
    {
        public Order(Customer customer) : base(Model.OrderType)
        {
            SetProperty(Model.OrderCustomer, customer);
            // The property holds a plain List, so AddLine changes the order's lines in place.
            SetProperty(Model.OrderLines, new List<Line>());
        }

        public List<Line> Lines
        {
            get
            {
                return (List<Line>)GetProperty(Model.OrderLines);
            }
        }

        public Line AddLine(string product)
        {
            Line line = new Line();
            // The line points back to its order through the composition property before it joins
            // the list.
            line.SetProperty(Model.LineOrder, this);
            line.SetProperty(Model.LineProduct, product);
            Lines.Add(line);
            return line;
        }
    }

    public class Line : SpcfEntity
    {
        public Line() : base(Model.LineType)
        {
        }
    }

    public class OrderNote : SpcfEntity
    {
        public OrderNote(Order order) : base(Model.NoteType, order)
        {
        }
    }

    /// <summary>
    /// Wires the components as a host does: the stand-in entity service and transaction manager, and a new
    /// repository, then takes the repository from a new entity manager. Resets the CRUD delegate afterwards.
    /// </summary>
    [Collection("Repository")]
    public abstract class RepositoryTest : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets newly registered
        /// components; the [Collection] attribute keeps these tests from running in parallel over
        /// the shared factory and delegate.
        /// </summary>
        protected readonly InMemoryEntityService mEntityService;
        protected readonly ISpcfRepository mRepository;

        protected RepositoryTest() : this(Model.StaticTypes)
        {
        }

        protected RepositoryTest(SpcfAbstractEntityType[] staticTypes)
        {
            mEntityService = new InMemoryEntityService(staticTypes);
            SpcfComponentFactory.Instance.RegisterComponent("EntityService", mEntityService);
            SpcfComponentFactory.Instance.RegisterComponent("TransactionManager", new InMemoryTransactionManager(mEntityService));
            // The repository is registered before the entity manager is created, and mRepository
            // is taken from the manager, as a host would receive it.
            SpcfComponentFactory.Instance.RegisterComponent(SpcfRepositoryConstants.Repository, new SpcfRepository());
            mRepository = new SpcfEntityManager().Repository;
        }

        /// <summary>
        /// A saved order of two lines for a saved customer.
        /// </summary>
        protected Order SavedOrder()
        {
            Order order = new Order(new Customer("Ada"));
            order.AddLine("pen");
            order.AddLine("ink");
            // The customer is saved alone first; the order's save then stores the order and its
            // two lines.
            mRepository.Save(order.GetProperty(Model.OrderCustomer) as Customer);
            return mRepository.Save(order);
        }

        public void Dispose()
        {
            // Reflection clears the private static sCrudDelegate, since a delegate installed by
            // one test would otherwise carry over to the next.
            typeof(SpcfRepository).GetField("sCrudDelegate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
