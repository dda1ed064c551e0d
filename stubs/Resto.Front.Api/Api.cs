// Stand-in for the host front's plug-in API: only the members that the plug-in calls.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api
{
    /// <summary>
    /// A plug-in that the front creates and, when it unloads it, disposes.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
    }

    /// <summary>
    /// What the front hands to its plug-ins; the front sets it before it creates them.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IFrontOperations Operations { get; set; }
    }

    public interface IFrontOperations
    {
        Restaurant GetHostRestaurant();
        IReadOnlyList<IKitchenOrder> GetKitchenOrders();

        /// <summary>
        /// Null when the front holds no order with this id.
        /// </summary>
        Order TryGetOrderById(Guid orderId);

        /// <summary>
        /// False when the change could not be made, e.g. the kitchen order is gone.
        /// </summary>
        bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder kitchenOrder,
            IEnumerable<IKitchenOrderCookingItem> items,
            IEnumerable<KitchenOrderModifierItem> modifiers,
            KitchenOrderItemProcessingStatus status);
    }

    public class Restaurant
    {
        public Currency Currency { get; set; }
    }

    public class Currency
    {
        public string IsoName { get; set; }
        public int FractionalPartLength { get; set; }
    }
}
