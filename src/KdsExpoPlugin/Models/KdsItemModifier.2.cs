/*
 * A display modifier whose equality, which KdsItem's comparison relies on, needs both name and
 * quantity to match.
 */
namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models
{
    public class KdsItemModifier
    {
        public string Name { get; }

        public decimal Qty { get; set; }

        public KdsItemModifier(string name, decimal qty)
        {
            Name = name;
            Qty = qty;
        }

        public override bool Equals(object obj)
        {
            var mod = obj as KdsItemModifier;
            if (mod == null)
                return false;

            return Name == mod.Name && Qty == mod.Qty;
        }

        public override int GetHashCode()
        {
            // The hash uses only Name, so equal modifiers hash alike and changing Qty never
            // changes the hash.
            return Name?.GetHashCode() ?? 0;
        }
    }
}
