/*
 * Checks how KdsOrderFactory turns a kitchen order into a card whose item lines are grouped by
 * cooking place type. Equal lines are merged, and deleted or zero-amount items are dropped. It
 * also checks that null input is refused. The group service is built once from Settings.Default
 * and shared by both tests, so the expected group names follow those settings.
 */
using System;
using System.Linq;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Properties;
using Xunit;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Tests
{
    public class KdsOrderFactoryTests
    {
        private static readonly CookingPlaceType Kitchen = new CookingPlaceType { Name = "Kitchen" };
        private static readonly CookingPlaceType Drinks = new CookingPlaceType { Name = "Drinks" };

        /// <summary>
        /// The expected lines assume the settings map Kitchen to Food and Drinks to Drinks, with
        /// Food as the default group.
        /// </summary>
        private static readonly KdsItemGroupService ItemGroupService = new KdsItemGroupService(
            CookingPlaceTypeGroupMap.Parse(Settings.Default.CookingPlaceTypeGroups, Settings.Default.DefaultGroupName));

        [Fact]
        public void A_kitchen_order_becomes_a_card_of_grouped_merged_lines()
        {
            // Soup is deleted and Tea has amount 0, so neither should appear. Fries has no cooking
            // place type, so it should land in the default group.
            var kitchenOrder = new KitchenOrder
            {
                Id = Guid.NewGuid(),
                Number = 7,
                Items = new IKitchenOrderCookingItem[]
                {
                    Item("Burger", Kitchen, 2, true, Modifier("Cheese", Kitchen, 4), Modifier("Cola", Drinks, 2)),
                    Item("Burger", Kitchen, 1, false, Modifier("Cheese", Kitchen, 2), Modifier("Cola", Drinks, 1, DateTime.Now)),
                    Item("Water", Drinks, 1, true),
                    Item("Fries", null, 1, true),
                    new KitchenOrderProductItem { Product = new Product { Name = "Soup" }, Amount = 1, Deleted = true },
                    Item("Tea", Drinks, 0, true)
                }
            };

            // 24.5 is passed in as the gross sales and is expected back unchanged on the card.
            var order = new KdsOrderFactory(ItemGroupService).Create(kitchenOrder, 24.5m);

            // Groups are sorted by key, Drinks before Food. Within a group the expected order is
            // first appearance, so Cola (first seen on the first Burger) comes before Water.
            var lines = order.ItemGroups.OrderBy(group => group.Key).SelectMany(group => group.Value.Select(item =>
                $"{group.Key}: {item.Name} x{item.Qty} {(item.Cooked ? "cooked" : "cooking")}" +
                string.Concat(item.Modifiers.Select(mod => $" +{mod.Name} x{mod.Qty}"))));
            // Cheese is expected per unit of its Burger: 4 over 2 and 2 over 1 both give 2. The
            // two Burgers therefore count as equal and merge to x3, which is not cooked because
            // one of them is not. Cola modifiers move to their own Drinks line, 2+1 = x3, still
            // cooking because the first has no begin time.
            Assert.Equal(new[]
            {
                "Drinks: Cola x3 cooking",
                "Drinks: Water x1 cooked",
                "Food: Burger x3 cooking +Cheese x2",
                "Food: Fries x1 cooked"
            }, lines);
            // 8 is the sum of the four line quantities, 3+1+3+1.
            Assert.Equal(8, order.NumberOfItems);
            Assert.False(order.AllCooked);
            Assert.Equal(kitchenOrder.Id, order.KitchenOrderId);
            Assert.Equal(7, order.OrderNumber);
            // The kitchen order carries no order type or cashier, so the factory's placeholder
            // constants are expected.
            Assert.Equal(KdsOrderFactory.NoOrderTypeName, order.OrderTypeName);
            Assert.Equal(KdsOrderFactory.NoCashierName, order.CashierName);
            Assert.Equal(24.5m, order.GrossSales);
        }

        [Fact]
        public void Null_items_or_order_are_refused()
        {
            Assert.Throws<ArgumentNullException>(() => ItemGroupService.GetItemGroups(null));
            Assert.Throws<ArgumentNullException>(() => new KdsOrderFactory(ItemGroupService).Create(null, 0));
        }

        /// <summary>
        /// An item counts as cooked here only when Processing4BeginTime is set. Not cooked leaves
        /// it null.
        /// </summary>
        private static KitchenOrderProductItem Item(string name, CookingPlaceType type, decimal amount, bool cooked,
            params KitchenOrderModifierItem[] modifiers)
        {
            return new KitchenOrderProductItem
            {
                Product = new Product { Name = name, CookingPlaceType = type },
                Amount = amount,
                Processing4BeginTime = cooked ? DateTime.Now : (DateTime?)null,
                Modifiers = modifiers
            };
        }

        /// <summary>
        /// A modifier is uncooked unless a cookedAt time is given.
        /// </summary>
        private static KitchenOrderModifierItem Modifier(string name, CookingPlaceType type, decimal amount, DateTime? cookedAt = null)
        {
            return new KitchenOrderModifierItem
            {
                Product = new Product { Name = name, CookingPlaceType = type },
                Amount = amount,
                Processing4BeginTime = cookedAt
            };
        }
    }
}
