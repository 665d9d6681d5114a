// Example: a caller's start. It wires the components (the entity service and transaction manager are the
// in-memory stand-ins from stubs/) and runs the main jobs of the repository on entity classes of its own.
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Component.Factory;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Stubs;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.Repository;

namespace Intuit.Jalrato.Foundations.Example
{
    /// <summary>
    /// The example's entity types: an order of composition lines that refers to a customer.
    /// </summary>
    public static class Shop
    {
        public static readonly SpcfEntityType CustomerType = new SpcfEntityType("Customer", typeof(Customer));
        public static readonly SpcfEntityType OrderType = new SpcfEntityType("Order", typeof(Order));
        public static readonly SpcfEntityType LineType = new SpcfEntityType("Line", typeof(Line));
        public static readonly SpcfAbstractPropertyDefinition CustomerName = new SpcfAbstractPropertyDefinition("Name");
        /// <summary>
        /// The associated type marks this property as a reference to a Customer entity;
        /// CustomerName has no associated type.
        /// </summary>
        public static readonly SpcfAbstractPropertyDefinition OrderCustomer = new SpcfAbstractPropertyDefinition("Customer", CustomerType);
        public static readonly SpcfAbstractPropertyDefinition OrderLines = new SpcfAbstractPropertyDefinition("Lines", LineType);
        /// <summary>
        /// This is the only composition definition on LineType, so LineType's
        /// CompositionParentPropertyDefinition returns it, which makes Line a composition child of
        /// Order.
        /// </summary>
        public static readonly SpcfCompositionPropertyDefinition LineOrder = new SpcfCompositionPropertyDefinition("Order", OrderType);

        /// <summary>
        /// Static field initializers run before this body, so all seven fields exist when added.
        /// Because the class has this static constructor, it runs before any static member is first
        /// used, so building an entity first registers every property definition.
        /// </summary>
        static Shop()
        {
            CustomerType.PropertyDefinitions.Add(CustomerName);
            OrderType.PropertyDefinitions.Add(OrderCustomer);
            OrderType.PropertyDefinitions.Add(OrderLines);
            LineType.PropertyDefinitions.Add(LineOrder);
        }
    }

    /// <summary>
    /// A customer with a name.
    /// </summary>
    public class Customer : SpcfEntity
    {
        public Customer(string name) : base(Shop.CustomerType)
        {
            SetProperty(Shop.CustomerName, name);
        }
    }

    /// <summary>
    /// An order of a customer, made of lines.
    /// </summary>
    public class Order : SpcfEntity
    {
        public Order(Customer customer) : base(Shop.OrderType)
        {
            SetProperty(Shop.OrderCustomer, customer);
            // Each order starts with its own empty list, so the Lines getter's cast to List<Line>
            // succeeds from construction on.
            SetProperty(Shop.OrderLines, new List<Line>());
        }

        public List<Line> Lines
        {
            get
            {
                return (List<Line>)GetProperty(Shop.OrderLines);
            }
        }

        /// <summary>
        /// Sets both directions of the composition: the new line refers back to this order through
        /// LineOrder, and the order's Lines list gains the line.
        /// </summary>
        public void AddLine()
        {
            Line line = new Line();
            line.SetProperty(Shop.LineOrder, this);
            Lines.Add(line);
        }
    }

    /// <summary>
    /// A line of an order.
    /// </summary>
    public class Line : SpcfEntity
    {
        public Line() : base(Shop.LineType)
        {
        }
    }

    /// <summary>
    /// A CRUD delegate that prints its calls and hands the entities on to the entity service.
    /// </summary>
    public class PrintingCrudDelegate : ISpcfCrudDelegate
    {
        private readonly InMemoryEntityService mEntityService;

        public PrintingCrudDelegate(InMemoryEntityService entityService)
        {
            mEntityService = entityService;
        }

        public SpcfEntity[] Create(SpcfEntity[] entities)
        {
            Print("Create", entities);
            return mEntityService.Save(entities);
        }

        /// <summary>
        /// Update and Create both end in the entity service's Save; only the printed operation name
        /// differs.
        /// </summary>
        public SpcfEntity[] Update(SpcfEntity[] entities)
        {
            Print("Update", entities);
            return mEntityService.Save(entities);
        }

        public void Delete(SpcfEntity[] entities)
        {
            Print("Delete", entities);
            mEntityService.Delete(entities);
        }

        /// <summary>
        /// Writes one line per entity, naming its type; an empty array writes nothing.
        /// </summary>
        private static void Print(string operation, SpcfEntity[] entities)
        {
            foreach (SpcfEntity entity in entities)
            {
                Console.WriteLine("  CRUD delegate: " + operation + " " + entity.EntityInfo.Definition.TypeName());
            }
        }
    }

    /// <summary>
    /// The example's start.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The entity service is given all three entity types, and the transaction manager is
            // built over this same instance.
            InMemoryEntityService entityService = new InMemoryEntityService(Shop.CustomerType, Shop.OrderType, Shop.LineType);
            // RegisterComponent replaces anything already registered under a name, so running
            // these registrations again swaps in the new components.
            SpcfComponentFactory.Instance.RegisterComponent("EntityService", entityService);
            SpcfComponentFactory.Instance.RegisterComponent("TransactionManager", new InMemoryTransactionManager(entityService));
            SpcfComponentFactory.Instance.RegisterComponent(SpcfRepositoryConstants.Repository, new SpcfRepository());
            ISpcfRepository repository = new SpcfEntityManager().Repository;

            // The customer is saved on its own before the order that refers to it is built.
            Customer ada = repository.Save(new Customer("Ada"));
            Order order = new Order(ada);
            order.AddLine();
            order.AddLine();
            repository.Save(order);
            Console.WriteLine("Saved order " + order.Id + " version " + order.Version + " with " + order.Lines.Count + " lines");

            Order found = repository.FindByIdEager<Order>(typeof(Order), order.Id);
            // Compares the found order with the saved one by ==.
            Console.WriteLine("Found order by id: " + (found == order ? "the saved order" : "none"));
            Console.WriteLine("Found lines: " + repository.FindEager<Line>(typeof(Line)).Size
                + ", customers counted: " + repository.Count(typeof(Customer)));

            // Changes a property of the already saved customer, then saves it again. The line that
            // follows prints the new version and reads the name back by id.
            ada.SetProperty(Shop.CustomerName, "Ada Lovelace");
            repository.Save(ada);
            Console.WriteLine("Changed customer saved as version " + ada.Version + ": "
                + repository.FindByIdLazy<Customer>(typeof(Customer), ada.Id).GetProperty(Shop.CustomerName));

            repository.Delete(order);
            Console.WriteLine("Deleted order: orders " + repository.Count(typeof(Order)) + ", lines " + repository.Count(typeof(Line)));

            // An order that was never saved is passed to Delete. The expected
            // SpcfInvalidOperationException is caught and its message printed, so the program goes
            // on.
            try
            {
                repository.Delete(new Order(ada));
            }
            catch (SpcfInvalidOperationException e)
            {
                Console.WriteLine("Refused: " + e.Message);
            }

            // Installed only after the earlier steps. The delegate wraps the same entityService
            // registered at the start.
            SpcfRepository.InitializeCrudDelegate(new PrintingCrudDelegate(entityService));
            // Unlike Ada, the customer Bob is not saved first. The counts printed after this save
            // show which of the new entities were stored.
            Order second = new Order(new Customer("Bob"));
            second.AddLine();
            Console.WriteLine("Saving a new order for a new customer through the CRUD delegate:");
            repository.Save(second);
            Console.WriteLine("Orders " + repository.Count(typeof(Order)) + ", lines " + repository.Count(typeof(Line))
                + ", customers " + repository.Count(typeof(Customer)));
        }
    }
}
