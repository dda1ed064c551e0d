/*
 * Splits a kitchen order's cooking items into named display groups, keyed by the group that each
 * product's cooking place type maps to through CookingPlaceTypeGroupMap. A main item carries the
 * modifiers of its own group nested under it, while modifiers from other groups are lifted out as
 * standalone items in their own group. Equal items within a group are merged by adding quantities,
 * and a merged item counts as cooked only when every part was cooked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    public sealed class KdsItemGroupService
    {
        private readonly CookingPlaceTypeGroupMap groupMap;

        public KdsItemGroupService(CookingPlaceTypeGroupMap groupMap)
        {
            if (groupMap == null)
            {
                throw new ArgumentNullException(nameof(groupMap));
            }

            this.groupMap = groupMap;
        }

        public Dictionary<string, List<KdsItem>> GetItemGroups(IReadOnlyList<IKitchenOrderCookingItem> cookingItems)
        {
            if (cookingItems == null)
            {
                throw new ArgumentNullException(nameof(cookingItems));
            }

            var dispatchedItemGroups = new Dictionary<string, List<KdsItem>>();
            // Only live product lines are kept: deleted lines and those with zero or negative
            // amount are dropped, which also keeps mainItemQty above zero for the per-unit
            // division below.
            foreach (IKitchenOrderProductItem mainItem in cookingItems
                         .OfType<IKitchenOrderProductItem>()
                         .Where(item => !item.Deleted && item.Amount > 0))
            {
                // A product without a cooking place type gets the empty name, which the map
                // resolves to the default group.
                string cookingPlaceTypeName = mainItem.Product.CookingPlaceType == null
                    ? string.Empty
                    : mainItem.Product.CookingPlaceType.Name;
                string mainGroupName = GetGroupNameBasedOnCookingPlaceTypeName(cookingPlaceTypeName);

                // Groups are created lazily, so the result holds only groups with at least one
                // item, and items keep the order in which they first appeared.
                if (!dispatchedItemGroups.ContainsKey(mainGroupName))
                {
                    dispatchedItemGroups[mainGroupName] = new List<KdsItem>();
                }

                var currentGroup = dispatchedItemGroups[mainGroupName];
                var mainItemName = mainItem.Product.Name;
                var mainItemQty = mainItem.Amount;
                // An item counts as cooked once its Processing4BeginTime has been set.
                var mainItemCooked = mainItem.Processing4BeginTime != null;
                var currentModifiers = new List<KdsItemModifier>();

                foreach (var modifier in mainItem.Modifiers)
                {
                    string modifierCookingPlaceTypeName = modifier.Product.CookingPlaceType == null
                        ? string.Empty
                        : modifier.Product.CookingPlaceType.Name;
                    string modifierGroupName =
                        GetGroupNameBasedOnCookingPlaceTypeName(modifierCookingPlaceTypeName);
                    var modifierName = modifier.Product.Name;
                    var modifierQty = modifier.Amount;
                    var modifierCooked = modifier.Processing4BeginTime != null;

                    if (modifierGroupName == mainGroupName)
                    {
                        // Nested modifier quantity is stored per unit of the main item: a main
                        // quantity of 2 with a modifier amount of 4 yields 2, so main items with
                        // matching modifiers still compare equal and merge.
                        currentModifiers.Add(new KdsItemModifier(modifierName, modifierQty / mainItemQty));
                    }
                    else
                    {
                        if (!dispatchedItemGroups.ContainsKey(modifierGroupName))
                        {
                            dispatchedItemGroups[modifierGroupName] = new List<KdsItem>();
                        }

                        var currentModifierGroup = dispatchedItemGroups[modifierGroupName];
                        // Lifted modifiers carry their full amount and no modifiers of their own,
                        // so the same modifier under several main items merges into one line: two
                        // burgers, each with 1 cola, give Cola 2.
                        var kdsModifierAsItem = new KdsItem(modifierName, modifierQty, modifierCooked);
                        var existingItem = currentModifierGroup.Find(item => item.Equals(kdsModifierAsItem));
                        if (existingItem == null)
                        {
                            currentModifierGroup.Add(kdsModifierAsItem);
                        }
                        else
                        {
                            existingItem.Qty += modifierQty;
                            // Cooked stays true only if both the existing line and the incoming
                            // one were cooked.
                            if (!existingItem.Cooked || !modifierCooked)
                            {
                                existingItem.Cooked = false;
                            }
                        }
                    }
                }

                var kdsItem = new KdsItem(mainItemName, mainItemQty, mainItemCooked, currentModifiers);
                // KdsItem.Equals matches on name and the same set of nested modifiers, so items
                // that differ only in modifiers stay on separate lines.
                var existingMainItem = currentGroup.Find(item => item.Equals(kdsItem));
                if (existingMainItem == null)
                {
                    currentGroup.Add(kdsItem);
                }
                else
                {
                    existingMainItem.Qty += mainItemQty;
                    if (!existingMainItem.Cooked || !mainItemCooked)
                    {
                        existingMainItem.Cooked = false;
                    }
                }
            }

            return dispatchedItemGroups;
        }

        public string GetGroupNameBasedOnCookingPlaceTypeName(string name)
        {
            return groupMap.GetGroupName(name);
        }
    }
}
