using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    /// <summary>
    /// Turns the cooking items of one kitchen order into display groups keyed "Food", "Drinks" or
    /// "Sauces", merging equal items within a group.
    /// </summary>
    public sealed class KdsItemGroupService
    {
        /// <summary>
        /// Throws on null. A group is created only when an item lands in it, so an order with no
        /// live product items yields an empty dictionary and any key may be absent.
        /// </summary>
        public Dictionary<string, List<KdsItem>> GetItemGroups(IReadOnlyList<IKitchenOrderCookingItem> cookingItems)
        {
            if (cookingItems == null)
                throw new ArgumentNullException(nameof(cookingItems));

            var result = new Dictionary<string, List<KdsItem>>();

            // Deleted items and items with a zero or negative amount are skipped. This also keeps
            // qty above zero for the division below.
            var productItems = cookingItems.OfType<IKitchenOrderProductItem>().Where(item => !item.Deleted && item.Amount > 0).ToList();

            foreach (var pi in productItems)
            {
                var pitName = pi.Product.CookingPlaceType?.Name ?? String.Empty;
                var pitGroupName = GetGroupNameBasedOnCookingPlaceTypeName(pitName);
                if (!result.ContainsKey(pitGroupName))
                {
                    result[pitGroupName] = new List<KdsItem>();
                }

                var group = result[pitGroupName];
                var name = pi.Product.Name;
                var qty = pi.Amount;
                // An item counts as cooked once Processing4BeginTime is set.
                var isCooked = pi.Processing4BeginTime.HasValue;

                var modifiers = new List<KdsItemModifier>();
                foreach (var m in pi.Modifiers)
                {
                    var modItemCpt = m.Product.CookingPlaceType?.Name ?? String.Empty;
                    var modItemCptGroupName = GetGroupNameBasedOnCookingPlaceTypeName(modItemCpt);

                    // if modifier in the same group as host item - add it to modifiers list
                    if (pitGroupName == modItemCptGroupName)
                    {
                        var modName = m.Product.Name;
                        // Stored per host unit so equal dishes from separate lines compare equal.
                        // For example, 2 burgers carrying cheese amount 4 give cheese 2.
                        var modNormalizedAmount = m.Amount / qty;

                        var modifier = new KdsItemModifier(modName, modNormalizedAmount);
                        modifiers.Add(modifier);
                        continue;
                    }

                    if (!result.ContainsKey(modItemCptGroupName))
                    {
                        result[modItemCptGroupName] = new List<KdsItem>();
                    }

                    // if modifier in the other group that host item - add this modifier as host item for the group
                    var modGroup = result[modItemCptGroupName];
                    var modName2 = m.Product.Name;
                    // Unlike the per-unit amount above, a promoted modifier keeps its total
                    // amount. A modifier of amount 2 on 2 burgers shows as x2 in its own group.
                    var modQty = m.Amount;
                    var modIsReady = m.Processing4BeginTime.HasValue;

                    var kdsModifierAsItem = new KdsItem(modName2, modQty, modIsReady);

                    // ищем среди уже имеющихся в данной группе товаров именно тот, который
                    // равен товару-модификатору. Если такого не найдено - добавляем как отдельный элемент
                    // Если найден, то суммируем кол-во, а приготовление сохраняем только если все товары уже приготовлены.
                    var exModProduct = modGroup.Find(item => item.Equals(kdsModifierAsItem));
                    if (exModProduct == null)
                    {
                        modGroup.Add(kdsModifierAsItem);
                    }
                    else
                    {
                        exModProduct.Qty = exModProduct.Qty + modQty;
                        if (!exModProduct.Cooked || !modIsReady)
                        {
                            exModProduct.Cooked = false;
                        }
                    }
                }

                // Built after the modifier loop because Equals compares modifiers, and the merge
                // below depends on them.
                var kdsItem = new KdsItem(name, qty, isCooked, modifiers);

                // Group items logic:
                // If host product is already added - simple sum qty and ignore the second one item
                // If host product is not added yet - simple add it to list
                var exProduct = group.Find(item => item.Equals(kdsItem));
                if (exProduct == null)
                {
                    group.Add(kdsItem);
                }
                else
                {
                    // Example: burger x1 with cheese 1 and burger x2 with cheese 2 both come to
                    // cheese 1 per unit, so they merge into burger x3. The merged item stays
                    // cooked only if both were.
                    exProduct.Qty = exProduct.Qty + qty;
                    if (!exProduct.Cooked || !isCooked)
                    {
                        exProduct.Cooked = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match; any other name, including an empty one, falls into Food.
        /// </summary>
        public string GetGroupNameBasedOnCookingPlaceTypeName(string name)
        {
            switch (name)
            {
                case "Drinks":
                    return "Drinks";
                case "Sauces":
                    return "Sauces";
                default:
                    return "Food";
            }
        }
    }
}
