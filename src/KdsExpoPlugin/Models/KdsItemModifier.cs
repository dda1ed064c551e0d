/*
 * Modifier shown under a main item, compared by name and per-unit quantity, so modifiers with the
 * same name but different amounts are distinct and keep their parent lines apart.
 */
namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models
{
    public class KdsItemModifier
    {
        public string Name { get; }
        public decimal Qty { get; set; }

        public KdsItemModifier(string name, decimal qty)
        {
            this.Name = name;
            this.Qty = qty;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is KdsItemModifier otherItem))
            {
                return false;
            }

            return this.Name == otherItem.Name && this.Qty == otherItem.Qty;
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal modifiers hash alike.
            var hashCode = Name?.GetHashCode() ?? 0;
            hashCode = hashCode * 397 ^ Qty.GetHashCode();
            return hashCode;
        }
    }
}
