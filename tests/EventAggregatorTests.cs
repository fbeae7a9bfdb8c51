/*
 * Tests the event aggregator by redirecting Console.Out into a string writer, running the
 * registration and Raise calls, and comparing the printed lines with the expected lines in order.
 * The tests expect observers to be called in registration order, a duplicate registration to be
 * delivered twice and removed one at a time, and delivery to follow the exact type argument given
 * to Raise.
 */
using System;
using System.IO;
using Xunit;

namespace EventAggregator
{
    // One class: every test swaps Console.Out, so they must not run in parallel.
    public class EventAggregatorTests
    {
        /// <summary>
        /// Runs the action with console output redirected and returns the non-empty lines it
        /// printed; restoring the original writer in finally keeps a throwing action from leaving
        /// later test output captured.
        /// </summary>
        private static string[] Capture(Action action)
        {
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            // Dropping empty entries removes the empty piece left after a trailing newline.
            return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void MainWiringPrintsFourLinesInOrder()
        {
            // Wired as Main does; Main itself ends in Console.ReadKey.
            var lines = Capture(() =>
            {
                var eventAggregator = new EventAggregator();
                eventAggregator.AddObserver(new ObserverA());
                eventAggregator.AddObserver(new ObserverB());
                eventAggregator.AddObserver(new ObserverC());
                eventAggregator.Raise<int>(42);
                eventAggregator.Raise<string>("Hello World!");
            });
            // Each Raise is expected to reach only the observers that handle its type, so
            // ObserverA is absent for 42 and ObserverB for the string.
            Assert.Equal(new[] { "B Msg: 42", "C Msg: 42", "A Msg: Hello World!", "C Msg: Hello World!" }, lines);
        }

        [Fact]
        public void DuplicateRegistrationsAreDeliveredAndRemovedOneAtATime()
        {
            var eventAggregator = new EventAggregator();
            var observerA = new ObserverA();
            eventAggregator.AddObserver(observerA);
            eventAggregator.AddObserver(new ObserverC());
            // The same instance added twice is expected to be called twice, once on each side of
            // ObserverC, and each RemoveObserver call to drop only its first registration.
            eventAggregator.AddObserver(observerA);
            Assert.Equal(new[] { "A Msg: x", "C Msg: x", "A Msg: x" }, Capture(() => eventAggregator.Raise("x")));

            eventAggregator.RemoveObserver(observerA);
            Assert.Equal(new[] { "C Msg: x", "A Msg: x" }, Capture(() => eventAggregator.Raise("x")));

            eventAggregator.RemoveObserver(observerA);
            // Removing an instance that was never added is expected to change nothing.
            eventAggregator.RemoveObserver(new object());
            Assert.Equal(new[] { "C Msg: x" }, Capture(() => eventAggregator.Raise("x")));
        }

        [Fact]
        public void DispatchIsByTheExactTypeArgument()
        {
            var eventAggregator = new EventAggregator();
            eventAggregator.AddObserver(new object());
            eventAggregator.AddObserver(new ObserverC());
            // Raise<object> with a string is expected to reach neither the plain object nor
            // ObserverC, while the inferred Raise<string> reaches ObserverC.
            Assert.Empty(Capture(() => eventAggregator.Raise<object>("x")));
            Assert.Equal(new[] { "C Msg: x" }, Capture(() => eventAggregator.Raise("x")));
        }
    }
}
