/*
 * Checks the metadata queries the repository answers through ISpcfMetadataAccess and
 * ISpcfMetadataRetrieval over a small hierarchy in static fields: Party is abstract, Person and
 * Company specialize it, Company refers to Person by a Contact property, and PersonExtra extends
 * Person while PersonAudit extends PersonExtra. The test saves four dynamic types that customize
 * or specialize these, then compares each query with the expected types, versions and property
 * definitions. CopyToEntityTypeTests copies a saved entity's values into new entities of a dynamic
 * type, chosen once by name and once by type object.
 */
using Intuit.Jalrato.Foundations.Component.Factory;
using Intuit.Jalrato.Foundations.Stubs;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class MetadataTests : RepositoryTest
    {
        /// <summary>
        /// The fields are static so the base constructor call can pass them; each type is bound to
        /// one of the model's entity classes, which is why GetEntityType(typeof(Customer)) answers
        /// Person.
        /// </summary>
        private static readonly SpcfAbstractEntityType sParty = new SpcfAbstractEntityType("Party");
        private static readonly SpcfEntityType sPerson = new SpcfEntityType("Person", typeof(Customer)) { SpecializedType = sParty };
        private static readonly SpcfEntityType sCompany = new SpcfEntityType("Company", typeof(Order)) { SpecializedType = sParty };
        /// <summary>
        /// Model.Add puts Contact into Company's property list, which the association queries read.
        /// </summary>
        private static readonly SpcfAbstractPropertyDefinition sContact = Model.Add(sCompany, new SpcfAbstractPropertyDefinition("Contact", sPerson));
        private static readonly SpcfEntityType sPersonExtra = new SpcfEntityType("PersonExtra", typeof(OrderNote)) { ExtendedType = sPerson };
        private static readonly SpcfEntityType sPersonAudit = new SpcfEntityType("PersonAudit", typeof(Line)) { ExtendedType = sPersonExtra };

        /// <summary>
        /// Only these five types go to the entity service, so Model's own static types are not
        /// registered in this test.
        /// </summary>
        public MetadataTests() : base(new[] { sParty, sPerson, sCompany, sPersonExtra, sPersonAudit })
        {
        }

        [Fact]
        public void MetadataCallsAnswerFromTheStoredTypes()
        {
            ISpcfMetadataAccess metadata = (ISpcfMetadataAccess)mRepository;
            ISpcfMetadataRetrieval retrieval = (ISpcfMetadataRetrieval)mRepository;
            // Versions 1 and 2 of PersonPlus in the Crm model both customize Person; survey
            // specializes Party dynamically; hrPlus belongs to another model, has version 3 and
            // customizes nothing.
            SpcfDynamicEntityType plus1 = new SpcfDynamicEntityType("PersonPlus", "Crm", 1) { CustomizedType = sPerson };
            SpcfDynamicPropertyDefinition nickname1 = Model.Add(plus1, new SpcfDynamicPropertyDefinition("Nickname"));
            SpcfDynamicEntityType plus2 = new SpcfDynamicEntityType("PersonPlus", "Crm", 2) { CustomizedType = sPerson };
            SpcfDynamicPropertyDefinition nickname2 = Model.Add(plus2, new SpcfDynamicPropertyDefinition("Nickname"));
            SpcfDynamicEntityType survey = new SpcfDynamicEntityType("Survey", "Feedback", 1) { SpecializedType = sParty };
            SpcfDynamicEntityType hrPlus = new SpcfDynamicEntityType("PersonPlus", "Hr", 3);
            mRepository.Save(new[] { plus1, plus2, survey, hrPlus });

            Assert.True(metadata.IsMetadataInitialized());
            Assert.Same(sPerson, metadata.GetEntityType(typeof(Customer)));
            Assert.Same(sPerson, metadata.GetEntityType(sPerson.Id));
            Assert.Same(plus1, metadata.GetDynamicEntityTypeForUpdate(plus1.Id));
            Assert.Same(sContact, metadata.GetPropertyDefinition(sContact.Id));
            Assert.Same(plus1, metadata.GetDynamicEntityType("PersonPlus", "Crm", 1));
            // Without a version the latest in Crm, version 2, is answered; without a model the
            // answer is hrPlus, which has both the highest version of that name and the last save.
            Assert.Same(plus2, metadata.GetDynamicEntityType("PersonPlus", "Crm"));
            Assert.Same(hrPlus, metadata.GetDynamicEntityType("PersonPlus"));
            Assert.Equal(new[] { plus1 }, metadata.GetDynamicEntityTypes("Crm", 1));
            // Without a version only the current version's types are listed, here plus2 alone.
            Assert.Equal(new[] { plus2 }, metadata.GetDynamicEntityTypes("Crm"));
            Assert.Equal(2, metadata.GetCurrentVersion("Crm"));
            // A model with no types has current version 0.
            Assert.Equal(0, metadata.GetCurrentVersion("None"));

            Assert.Equal(new[] { sPerson, sCompany }, metadata.GetSpecializingTypes(sParty));
            Assert.Equal(new[] { survey }, metadata.GetDynamicallySpecializingTypes(sParty));
            Assert.Equal(new[] { sPersonExtra }, metadata.GetExtendingTypes(sPerson));
            Assert.Equal(new[] { sPersonExtra, sPersonAudit }, metadata.GetExtendingTypesClosure(sPerson));
            // The customizing type of Person is its latest version, plus2, while the closure and
            // property lists gather both versions, plus1 first.
            Assert.Same(plus2, metadata.GetCustomizingType(sPerson));
            Assert.Null(metadata.GetCustomizingType(sCompany));
            // Party has no customizing definitions of its own, as the empty list below shows; its
            // closure reaches Person's through the specialization.
            Assert.Equal(new[] { plus1, plus2 }, metadata.GetCustomizingTypesClosure(sParty));
            Assert.Equal(new[] { nickname1, nickname2 }, metadata.GetCustomizingPropertyDefinitions(sPerson));
            Assert.Empty(metadata.GetCustomizingPropertyDefinitions(sParty));
            Assert.Equal(new[] { nickname1, nickname2 }, metadata.GetCustomizingPropertyDefinitionsClosure(sParty));

            Assert.Equal(new[] { sContact }, metadata.GetAssociationsFrom(sCompany));
            Assert.Equal(new[] { sPerson }, metadata.GetTypeAssociationsFrom(sCompany));
            Assert.Equal(new[] { sContact }, metadata.GetAssociationsTo(sPerson));
            Assert.Equal(new[] { sCompany }, metadata.GetTypeAssociationsTo(sPerson));
            // Person, which has customizing types, and the dynamic survey need dynamic
            // persistence; Company, which has none, does not.
            Assert.True(metadata.RequiresDynamicPersistence(sPerson));
            Assert.True(metadata.RequiresDynamicPersistence(survey));
            Assert.False(metadata.RequiresDynamicPersistence(sCompany));

            // The abstract Party is not among the static types read back from persistence.
            Assert.Equal(new[] { sPerson, sCompany, sPersonExtra, sPersonAudit }, retrieval.StaticEntityTypesFromPersistence);
            Assert.Equal(new[] { plus1, plus2, survey, hrPlus }, retrieval.DynamicEntityTypesFromPersistence);

            // With a new entity service built without static types registered in place of the
            // test's one, IsMetadataInitialized turns false.
            SpcfComponentFactory.Instance.RegisterComponent("EntityService", new InMemoryEntityService());
            Assert.False(metadata.IsMetadataInitialized());
        }
    }

    public class CopyToEntityTypeTests : RepositoryTest
    {
        [Fact]
        public void CopyToEntityTypeCopiesValuesByNameAndSavesTheCopy()
        {
            // CustomerPlus adds a dynamic Phone property to customers; the customer's value is set
            // before the type is saved.
            SpcfDynamicEntityType customerPlus = new SpcfDynamicEntityType("CustomerPlus", "Crm", 1) { CustomizedType = Model.CustomerType };
            SpcfDynamicPropertyDefinition customerPhone = Model.Add(customerPlus, new SpcfDynamicPropertyDefinition("Phone"));
            Customer customer = new Customer("Ada");
            customer.SetProperty(customerPhone, "555");
            mRepository.Save(customer);
            SpcfDynamicEntityType contactType = new SpcfDynamicEntityType("Contact", "Crm", 1);
            SpcfDynamicPropertyDefinition name = Model.Add(contactType, new SpcfDynamicPropertyDefinition("Name"));
            SpcfDynamicPropertyDefinition phone = Model.Add(contactType, new SpcfDynamicPropertyDefinition("Phone"));
            SpcfDynamicPropertyDefinition email = Model.Add(contactType, new SpcfDynamicPropertyDefinition("Email"));
            mRepository.Save(new[] { customerPlus, contactType });

            // The target type is named by name, model and version in one call and passed as an
            // object in the other, with the name fields null and the version 0.
            SpcfEntity byName = mRepository.CopyToEntityType<SpcfEntity>(customer.Id, null, "Contact", "Crm", 1);
            SpcfEntity byType = mRepository.CopyToEntityType<SpcfEntity>(customer.Id, contactType, null, null, 0);

            // Values go over by property name: Name and Phone are filled, while Email, which the
            // customer lacks, stays null.
            Assert.Equal("Ada", byName.GetProperty(name));
            Assert.Equal("555", byName.GetProperty(phone));
            Assert.Null(byName.GetProperty(email));
            Assert.Same(contactType, byType.EntityInfo.Definition);
            // Both copies were saved, so a find by the Contact type answers them in creation
            // order.
            Assert.Equal(new[] { byName, byType }, mRepository.FindEager<SpcfEntity>(contactType));
        }
    }
}
