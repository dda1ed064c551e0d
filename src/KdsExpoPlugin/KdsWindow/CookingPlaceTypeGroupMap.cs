/*
 * Turns a semicolon-separated "CookingPlaceType=Group" setting into a case-insensitive lookup that
 * resolves a cooking place type name to a display group. Unknown, empty or null names fall back to
 * the default group. Malformed entries are not fatal; they are collected in InvalidEntries for the
 * caller to report.
 */
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    public sealed class CookingPlaceTypeGroupMap
    {
        private readonly Dictionary<string, string> groupsByCookingPlaceType;

        public string DefaultGroupName { get; }
        /// <summary>
        /// Trimmed entries whose type or group side came out empty, such as "=Bar" or "Bar=", in
        /// input order.
        /// </summary>
        public IReadOnlyList<string> InvalidEntries { get; }

        private CookingPlaceTypeGroupMap(
            Dictionary<string, string> groupsByCookingPlaceType,
            string defaultGroupName,
            IReadOnlyList<string> invalidEntries)
        {
            this.groupsByCookingPlaceType = groupsByCookingPlaceType;
            this.DefaultGroupName = defaultGroupName;
            this.InvalidEntries = invalidEntries;
        }

        public static CookingPlaceTypeGroupMap Parse(string cookingPlaceTypeGroups, string defaultGroupName)
        {
            if (string.IsNullOrWhiteSpace(defaultGroupName))
            {
                throw new ArgumentException("The default group name is empty.", nameof(defaultGroupName));
            }

            var mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var invalidEntries = new List<string>();
            // A null setting is treated as empty, giving a map with no entries where every lookup
            // returns the default group.
            var entries = (cookingPlaceTypeGroups ?? string.Empty).Split(';');

            foreach (var rawEntry in entries)
            {
                var entry = rawEntry.Trim();
                if (entry.Length == 0)
                {
                    continue;
                }

                // Only the first '=' splits, so "A=B=C" maps A to "B=C". With no '=', the entry
                // names both sides: "Sauces" maps Sauces to Sauces.
                var separatorIndex = entry.IndexOf('=');
                var cookingPlaceType = (separatorIndex < 0 ? entry : entry.Substring(0, separatorIndex)).Trim();
                var groupName = (separatorIndex < 0 ? entry : entry.Substring(separatorIndex + 1)).Trim();
                if (cookingPlaceType.Length == 0 || groupName.Length == 0)
                {
                    invalidEntries.Add(entry);
                    continue;
                }

                // Indexer assignment lets a later duplicate type, compared ignoring case,
                // overwrite an earlier one.
                mappings[cookingPlaceType] = groupName;
            }

            return new CookingPlaceTypeGroupMap(mappings, defaultGroupName.Trim(), invalidEntries);
        }

        public string GetGroupName(string cookingPlaceTypeName)
        {
            // Stored keys are never empty, so the empty string used for products without a cooking
            // place type also resolves to the default.
            return cookingPlaceTypeName != null && groupsByCookingPlaceType.TryGetValue(cookingPlaceTypeName.Trim(), out var groupName)
                ? groupName
                : DefaultGroupName;
        }
    }
}
