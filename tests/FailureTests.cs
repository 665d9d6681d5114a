/*
 * Checks how the repository reports failures: a failed multi-entity save leaves nothing stored,
 * null arguments raise SpcfArgumentNullException, other exceptions are wrapped according to
 * whether a save or a query failed, and a transaction exception gives way to its inner exception.
 * Failures are injected through RecordingCrudDelegate.Failure or a Criteria whose function throws.
 */
using System;
using Intuit.Jalrato.Foundations.Component.Transaction;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Exception;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class FailureTests : RepositoryTest
    {
        [Fact]
        public void FailedSaveRollsBackAndPassesSpcfExceptionThrough()
        {
            // A Line made directly rather than through Order.AddLine has no order set, and saving
            // it is expected to be refused.
            Line orphan = new Line();

            Assert.Throws<SpcfInvalidOperationException>(() => mRepository.Save(new SpcfEntity[] { new Customer("Ada"), orphan }));
            // Ada came first in the array, so a count of zero shows her save was undone along with
            // the failing one.
            Assert.Equal(0, mRepository.Count(typeof(Customer)));
        }

        [Fact]
        public void NullArgumentsAreRefusedBeforeAnyWork()
        {
            Assert.Throws<SpcfArgumentNullException>(() => mRepository.Save((Customer)null));
            Assert.Throws<SpcfArgumentNullException>(() => mRepository.Delete((Customer[])null));
            Assert.Throws<SpcfArgumentNullException>(() => mRepository.FindByIdLazy<Customer>(typeof(Customer), null));
            Assert.Throws<SpcfArgumentNullException>(() => SpcfRepository.InitializeCrudDelegate(null));
        }

        [Fact]
        public void OtherExceptionsAreWrappedByOperationKind()
        {
            // Every operation through this delegate throws; Dispose resets the delegate before the
            // next test.
            SpcfRepository.InitializeCrudDelegate(new RecordingCrudDelegate { Failure = new InvalidOperationException("create failed") });

            // A save failure surfaces as SpcfDelegatedLogicException and a query failure as
            // SpcfIllegalStateException, each keeping the original exception as InnerException.
            SpcfDelegatedLogicException saveFailure = Assert.Throws<SpcfDelegatedLogicException>(() => mRepository.Save(new Customer("Ada")));
            SpcfIllegalStateException queryFailure = Assert.Throws<SpcfIllegalStateException>(
                () => mRepository.FindLazy<SpcfEntity>(new Criteria(entity => throw new InvalidOperationException("query failed"))));

            Assert.IsType<InvalidOperationException>(saveFailure.InnerException);
            Assert.IsType<InvalidOperationException>(queryFailure.InnerException);
        }

        [Fact]
        public void TransactionExceptionIsUnwrappedToItsInnerException()
        {
            SpcfStaleStateException stale = new SpcfStaleStateException("changed meanwhile");

            // The inner exception itself is rethrown, not a copy or a wrapper, which Assert.Same
            // checks by identity.
            SpcfStaleStateException thrown = Assert.Throws<SpcfStaleStateException>(
                () => mRepository.FindEager<SpcfEntity>(new Criteria(entity => throw new SpcfTransactionException("failed", stale))));

            Assert.Same(stale, thrown);
        }
    }
}
