using System;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    /// <summary>
    /// Decides whether an exception should be written to the log, so that a burst of the same fault
    /// turns into a single line while the repetitions are counted.
    /// </summary>
    public sealed class RepeatedErrorFilter
    {
        private string lastErrorKey;
        private int repeats;

        /// <summary>True when the error differs from the previous one and must be logged.</summary>
        public bool ShouldLog(Exception error)
        {
            if (error == null) throw new ArgumentNullException(nameof(error));

            // Type plus message form the key, so one type with a different message counts as a new
            // error.
            string key = error.GetType().FullName + ": " + error.Message;
            // Only the previous error is compared. A, B, A logs all three, while A, A, A logs once
            // with repeats = 2.
            if (key == lastErrorKey)
            {
                repeats++;
                return false;
            }

            lastErrorKey = key;
            repeats = 0;
            return true;
        }

        /// <summary>Resets the streak after a successful operation, returning how many repetitions were suppressed since the last logged error.</summary>
        public bool Recovered(out int suppressedRepeats)
        {
            suppressedRepeats = repeats;
            // With nothing pending, this returns false and reports 0.
            if (lastErrorKey == null)
                return false;
            lastErrorKey = null;
            repeats = 0;
            return true;
        }
    }
}
