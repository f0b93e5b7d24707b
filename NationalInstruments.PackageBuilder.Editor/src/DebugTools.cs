/*
 * Fills a logger with canned messages for exercising the logging and error panes. These are
 * informational, warning and error entries: transient ones with no operation, persistent ones tied
 * to Discovery, Staging, Analysis, Cleaning and Publishing, and one error carrying a detail table.
 */
using NationalInstruments.PackageBuilder.Engine;
using System.Threading;

namespace NationalInstruments.PackageBuilder.Editor
{
    static class DebugTools
    {
        /// <summary>
        /// Writes the whole set numIterations times on the calling thread; zero or a negative count
        /// writes nothing.
        /// </summary>
        public static void AddFakeLogMessages(ILogger logger, int numIterations)
        {
            for (int i = 0; i < numIterations; i++)
            {
                // Added only when there is more than one iteration.
                if (numIterations > 1)
                {
                    logger.Info($"Message loop count: {i}", Operation.None, Duration.Transient);
                }

                logger.Info("This is a test of the logging system. If this was a real log, it would contain important messages. This is only a test.", Operation.None, Duration.Transient);

                // The ten 50 ms sleeps block the calling thread for at least half a second per
                // iteration, so four iterations take at least two seconds.
                Thread.Sleep(50);
                logger.Info("This is an informational log message. It is very informative.", Operation.None, Duration.Transient);

                Thread.Sleep(50);
                logger.Warn("This is a transient warning. You have been warned.", Operation.None, Duration.Transient);

                // Warnings tied to an operation are written as persistent, unlike the transient
                // one above.
                logger.Warn("This is a discovery warning. Look what we didn't find!", Operation.Discovery, Duration.Persistent);

                Thread.Sleep(50);
                logger.Warn("This is a staging warning. Things don't look setup right.", Operation.Staging, Duration.Persistent);

                logger.Warn("This is a analysis warning. I don't recommend that.", Operation.Analysis, Duration.Persistent);

                Thread.Sleep(50);
                logger.Warn("This is a cleaning warning. If you don't clean your room, you're not getting any ice cream.", Operation.Cleaning, Duration.Persistent);

                logger.Warn("This is a publishing warning. You should probably take care of that.", Operation.Publishing, Duration.Persistent);

                Thread.Sleep(50);
                // Errors follow the same pattern as warnings: one transient error with no
                // operation, then a persistent one for each of the five operations.
                logger.Error("This is a transient error. You can probably forget about it.", Operation.None, Duration.Transient);

                Thread.Sleep(50);
                logger.Error("This is a discovery error. Because you are bad at looking for things.", Operation.Discovery, Duration.Persistent);

                logger.Error("This is a staging error. I get the feeling you staged the whole thing.", Operation.Staging, Duration.Persistent);

                Thread.Sleep(50);
                logger.Error("This is a analysis error. In my professional opinion, this isn't right.", Operation.Analysis, Duration.Persistent);

                logger.Error("This is a cleaning error. You should have have emptied the vacuum filter. Now it's broken.", Operation.Cleaning, Duration.Persistent);

                logger.Error("This is a publishing error. Really this is a good thing because we don't want to publish something that is broken." , Operation.Publishing, Duration.Persistent);

                Thread.Sleep(50);
                // One long message with no line breaks, in contrast to the detail cell below that
                // has embedded newlines.
                logger.Info("This is a log message with a really long message. We have the longest messages. Our messages are the BEST!!! No one has messages as good as ours! Nobody even thought of long messages until us. Long messages are the best investment. FACT.",Operation.None, Duration.Transient);

                Thread.Sleep(50);
                // Builds a two-column table whose second header is null; the last row pairs a long
                // detail with a cell containing blank lines from embedded newlines.
                var logDetails = LogDetails.CreateTable(new[] { "Header", null }, new[] { 
                    new[] { "This is the first detail. It's very detailed.", "My header is null!"  },
                    new[] { "This is the second detail. This one is rather general.", "My header is also null!" },
                    new[] { "This is a really long detail, long details are not great usability, but I think that we can all agree on the importance of being really detailed when writing messages because more details make it easier to find the things that we want to find.", "Some headers are null, some headers are long, some messages are all a single line, some messages have line breaks. \n\nLike this one.\n\nLine breaks make it more fun to write log messages." }}, false);

                // The table is attached to a persistent Publishing error through the logDetails
                // argument.
                logger.Error("This is a log message with details which have null headers", Operation.Publishing, Duration.Persistent, logDetails: logDetails);

                logger.Info("This concludes the test of the logging system.", Operation.None, Duration.Transient);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Writes one error for each operation, for exercising the errors pane.
        /// </summary>
        public static void AddFakeErrors(ILogger logger)
        {
            // The transient error with no operation comes first, followed by one persistent error
            // per operation in the array, with the operation's name inserted into the text.
            logger.Error("This is a transient error.", Operation.None, Duration.Transient);
            foreach (var operation in new[] { Operation.Discovery, Operation.Staging, Operation.Analysis, Operation.Cleaning, Operation.Publishing })
            {
                logger.Error($"This is a {operation} error.", operation, Duration.Persistent);
            }
        }
    }
}
