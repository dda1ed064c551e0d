// Stands in for the host front, which can't be had here: it does the front's part and no more. It
// sets the plug-in context to an in-memory front with a few sample orders, creates the plug-in,
// waits until Enter is pressed or standard input ends, then disposes it.
// The front checks a plug-in's licence module id before it loads it; this program begins behind
// that check and checks nothing.
using System;
using Resto.Front.Api;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin;

namespace FrontHost
{
    internal static class Program
    {
        private static readonly CookingPlaceType Kitchen = new CookingPlaceType { Name = "Kitchen" };
        private static readonly CookingPlaceType Drinks = new CookingPlaceType { Name = "Drinks" };

        private static int Main()
        {
            var front = new InMemoryOperations("USD", 2);
            AddOrder(front, 101, 24.5m,
                Item("Burger", 2, null, Modifier("Cheese", Kitchen, 2), Modifier("Cola", Drinks, 2)),
                Item("Fries", 1, DateTime.Now));
            AddOrder(front, 102, 12m,
                Item("Steak", 1, DateTime.Now),
                Item("Salad", 1, DateTime.Now));
            AddOrder(front, 103, 7.25m,
                Item("Soup", 1, null));

            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = front;

            IFrontPlugin plugin;
            try
            {
                plugin = new KdsExpoPlugin();
            }
            catch (Exception ex)
            {
                // The front reports a plug-in that failed to start.
                Console.Error.WriteLine("The plug-in failed to start: " + ex);
                return 1;
            }

            Console.WriteLine("Press Enter to stop the plug-in.");
            Console.ReadLine();
            plugin.Dispose();
            return 0;
        }

        private static void AddOrder(InMemoryOperations front, int number, decimal total, params IKitchenOrderCookingItem[] items)
        {
            var order = new Order { Id = Guid.NewGuid(), ResultSum = total };
            front.AddOrder(order);
            front.AddKitchenOrder(new KitchenOrder
            {
                Id = Guid.NewGuid(),
                Number = number,
                BaseOrderId = order.Id,
                Items = items,
                OrderType = new OrderType { Name = "Dine in" },
                Waiter = new Waiter { Name = "Anna" }
            });
        }

        private static KitchenOrderProductItem Item(string name, decimal amount, DateTime? cookedAt, params KitchenOrderModifierItem[] modifiers)
        {
            return new KitchenOrderProductItem
            {
                Product = new Product { Name = name, CookingPlaceType = Kitchen },
                Amount = amount,
                Processing4BeginTime = cookedAt,
                Modifiers = modifiers
            };
        }

        private static KitchenOrderModifierItem Modifier(string name, CookingPlaceType type, decimal amount)
        {
            return new KitchenOrderModifierItem { Product = new Product { Name = name, CookingPlaceType = type }, Amount = amount, IsSeparate = true };
        }
    }
}
