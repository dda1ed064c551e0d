// Stand-in for the host front: a plain in-memory front for the start and the tests. It holds the
// restaurant's currency, the orders and the kitchen orders added to it, and writes its log to the
// console.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api
{
    public sealed class InMemoryOperations : IFrontOperations
    {
        private readonly Restaurant restaurant;
        private readonly List<Order> orders = new List<Order>();
        private readonly List<IKitchenOrder> kitchenOrders = new List<IKitchenOrder>();

        public InMemoryOperations(string currencyIsoName, int currencyFractionalPartLength)
        {
            restaurant = new Restaurant
            {
                Currency = new Currency { IsoName = currencyIsoName, FractionalPartLength = currencyFractionalPartLength }
            };
        }

        public void AddOrder(Order order)
        {
            orders.Add(order);
        }

        public void AddKitchenOrder(IKitchenOrder kitchenOrder)
        {
            kitchenOrders.Add(kitchenOrder);
        }

        public Restaurant GetHostRestaurant()
        {
            return restaurant;
        }

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders()
        {
            return kitchenOrders;
        }

        public Order TryGetOrderById(Guid orderId)
        {
            return orders.FirstOrDefault(order => order.Id == orderId);
        }

        /// <summary>
        /// Changes the statuses in place, so the next GetKitchenOrders reads them.
        /// </summary>
        public bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder kitchenOrder,
            IEnumerable<IKitchenOrderCookingItem> items,
            IEnumerable<KitchenOrderModifierItem> modifiers,
            KitchenOrderItemProcessingStatus status)
        {
            if (!kitchenOrders.Contains(kitchenOrder))
            {
                return false;
            }

            foreach (var item in items.OfType<KitchenOrderProductItem>())
            {
                item.ProcessingStatus = status;
            }

            foreach (var modifier in modifiers)
            {
                modifier.ProcessingStatus = status;
            }

            return true;
        }
    }

    public sealed class ConsoleLog : ILog
    {
        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Warn(string message)
        {
            Write("WARN", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, string message)
        {
            Console.WriteLine(level + " " + message);
        }
    }
}
