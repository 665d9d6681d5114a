/*
 * Checks that with the log level set to DEBUG the repository, resolver and matcher write their
 * debug and info lines to standard error. WithDebugLog sets the level and captures Console.Error
 * for the length of one action, then restores both. The test body drives saves, a delete and a
 * matcher lookup inside that window and asserts on the captured text afterwards.
 */
using System;
using System.IO;
using Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity;
using Xunit;

namespace Intuit.Jalrato.Foundations.Subsystem.Repository.Tests
{
    public class DebugLoggingTests : RepositoryTest
    {
        /// <summary>
        /// Some expected messages begin with a space, so those assertions hold two spaces after the
        /// dash; others, such as saveOne(), follow it directly.
        /// </summary>
        private const string Repository = "DEBUG Intuit.Jalrato.Foundations.Subsystem.Repository.SpcfRepository - ";

        [Fact]
        public void DebugLevelRunsTheDebugPathsAndWritesTheirLines()
        {
            // Only lines written while this lambda runs are captured; anything logged before or
            // after it is not in the returned text.
            string log = WithDebugLog(() =>
            {
                SpcfDynamicEntityType ratingType = Model.NewRatingType();
                // One save of a static entity, a dynamic type and a freestanding dynamic entity of
                // that type should yield the three save(T[]) lines asserted below.
                mRepository.Save(new SpcfEntity[] { new Customer("Ada"), ratingType, Model.NewRating(ratingType, 5) });
                Order order = SavedOrder();
                // A recording CRUD delegate stays installed for the rest of the action;
                // RepositoryTest.Dispose clears the static field holding it after the test.
                SpcfRepository.InitializeCrudDelegate(new RecordingCrudDelegate());
                Customer bob = new Customer("Bob");
                // Giving the saved order a new customer and a new line makes the next save carry a
                // NEW customer and a new composition child, the cases behind the
                // processObjectGraphForSave and getCompositionChildById lines.
                order.SetProperty(Model.OrderCustomer, bob);
                mRepository.Save(order.AddLine("paper"));
                // bob was stored by the save just before, so the deleteOne line reports it as
                // UNCHANGED.
                mRepository.Delete(bob);
                // Looking up the order by its own id yields the matcher's RETURNING ID line.
                new SpcfObjectGraphMatcher(order).GetVisitedEntityById(order.Id.ToString());
            });

            Assert.Contains(Repository + " save(T[]) Saved Static Entity [Customer]", log);
            Assert.Contains(Repository + " save(T[]) Saved FD Entity [Rating]", log);
            Assert.Contains("INFO Intuit.Jalrato.Foundations.Subsystem.Repository.SpcfRepository -  save(T[]) Saved DynamicEntityType values...", log);
            Assert.Contains(Repository + "saveOne() - Save direct to EntityService, NEW AND UPDATED AND UPDATED IN SCOPE Order]", log);
            Assert.Contains(Repository + "processObjectGraphForSave() - Passing NEW Entity [Customer]", log);
            Assert.Contains(Repository + "getCompositionChildById() - MATCHED Entity [Line]", log);
            Assert.Contains(Repository + "deleteOne() Deleting UNCHANGED Entity=[Customer]", log);
            Assert.Contains("DEBUG Intuit.Jalrato.Foundations.Subsystem.Repository.SpcfObjectGraphResolver - Prune : End ...", log);
            Assert.Contains("INFO Intuit.Jalrato.Foundations.Subsystem.Repository.SpcfObjectGraphResolver -   Save RESOLVED : Save [Customer]", log);
            Assert.Contains("INFO Intuit.Jalrato.Foundations.Subsystem.Repository.SpcfObjectGraphMatcher -          RETURNING ID matching requested : [Order]", log);
        }

        private static string WithDebugLog(Action action)
        {
            // The prior value, possibly null, is kept so the finally block can put it back;
            // setting null removes the variable again.
            string level = Environment.GetEnvironmentVariable("SPCF_LOG_LEVEL");
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            try
            {
                Environment.SetEnvironmentVariable("SPCF_LOG_LEVEL", "DEBUG");
                // Console.SetError swaps the process-wide error writer, so anything else writing
                // to standard error meanwhile also lands in this log.
                Console.SetError(log);
                action();
            }
            finally
            {
                // Restoring in finally keeps a failing action from leaving standard error
                // redirected or the level at DEBUG for later tests.
                Console.SetError(error);
                Environment.SetEnvironmentVariable("SPCF_LOG_LEVEL", level);
            }
            // The text is read after restoration; the StringWriter still holds all that was
            // written during the action.
            return log.ToString();
        }
    }
}
