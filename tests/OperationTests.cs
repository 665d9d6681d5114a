/*
 * Checks the Operation and EntityType wrappers nested in SpcfRepository: the shared instances give
 * back their enum values and names, and the constructors refuse both 0 and each type's Max
 * constant, so valid values lie strictly between them.
 */
using Intuit.Jalrato.Foundations.Portability;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class OperationTests
    {
        [Fact]
        public void OperationAndEntityTypeGiveValueAndTextAndRefuseOutOfRange()
        {
            Assert.Equal(SpcfRepository.Operation.Save, SpcfRepository.SaveOperation.Value());
            Assert.Equal("Save", SpcfRepository.SaveOperation.ToString());
            Assert.Equal("Delete", SpcfRepository.DeleteOperation.ToString());
            Assert.Equal(SpcfRepository.EntityType.Dynamic, SpcfRepository.DynamicEntityType.Value());
            Assert.Equal("StaticEntity", SpcfRepository.StaticEntityType.ToString());
            Assert.Equal("DynamicEntity", SpcfRepository.DynamicEntityType.ToString());
            Assert.Equal("FreestandingDynamicEntity", SpcfRepository.FreestandingDynamicEntityType.ToString());

            // OperationMax itself is out of range, as is 0; the same holds for EntityTypeMax and 0
            // below.
            Assert.Throws<SpcfArgumentOutOfRangeException>(() => new SpcfRepository.Operation(SpcfRepository.Operation.OperationMax));
            Assert.Throws<SpcfArgumentOutOfRangeException>(() => new SpcfRepository.Operation(0));
            Assert.Throws<SpcfArgumentOutOfRangeException>(() => new SpcfRepository.EntityType(SpcfRepository.EntityType.EntityTypeMax));
            Assert.Throws<SpcfArgumentOutOfRangeException>(() => new SpcfRepository.EntityType(0));
        }
    }
}
