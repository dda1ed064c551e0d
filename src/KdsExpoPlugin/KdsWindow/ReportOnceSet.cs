using System.Collections.Generic;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    /// <summary>
    /// Remembers which keys have already been reported, so a problem that stays unchanged
    /// produces a single notification instead of one on every check. Keys that
    /// disappear are forgotten so that a recurrence is reported again.
    /// </summary>
    public sealed class ReportOnceSet<TKey>
    {
        private readonly HashSet<TKey> reported = new HashSet<TKey>();

        /// <summary>True when the key was not reported before and must be reported now.</summary>
        public bool ShouldReport(TKey key)
        {
            // HashSet.Add returns false for a key already present, so only the first call returns
            // true.
            return reported.Add(key);
        }

        public void RetainOnly(IEnumerable<TKey> currentKeys)
        {
            // Drops reported keys that are absent now, so they are reported again if they return.
            reported.IntersectWith(currentKeys);
        }
    }
}
