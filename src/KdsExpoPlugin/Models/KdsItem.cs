/*
 * Display line for one product within a group: a name, a quantity and cooked flag that grouping
 * updates when merging, and its nested modifiers. Equality ignores quantity and cooked state, so
 * lines for the same product with the same modifiers can be found and merged.
 */
using System.Collections.Generic;
using System.Linq;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models
{
    public class KdsItem
    {
        public string Name { get; }
        public decimal Qty { get; set; }
        public bool Cooked { get; set; }
        public List<KdsItemModifier> Modifiers { get; }

        public KdsItem(string name, decimal qty, bool cooked, List<KdsItemModifier> modifiers)
        {
            this.Name = name;
            this.Qty = qty;
            this.Cooked = cooked;
            this.Modifiers = modifiers;
        }

        public KdsItem(string name, decimal qty, bool cooked)
        {
            this.Name = name;
            this.Qty = qty;
            this.Cooked = cooked;
            this.Modifiers = new List<KdsItemModifier>();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is KdsItem otherItem))
            {
                return false;
            }

            // Name and modifier count are checked first; then the modifiers, sorted by name, are
            // compared with KdsItemModifier.Equals, so modifier order does not matter.
            if (this.Name == otherItem.Name && this.Modifiers.Count == otherItem.Modifiers.Count)
            {
                return this.Modifiers.OrderBy(mod => mod.Name)
                    .SequenceEqual(otherItem.Modifiers.OrderBy(mod => mod.Name));
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes only the name and modifier count, both of which Equals also checks, so equal
            // items always hash alike.
            var hashCode = Name?.GetHashCode() ?? 0;
            hashCode = hashCode * 397 ^ (Modifiers?.Count ?? 0);
            return hashCode;
        }
    }
}
