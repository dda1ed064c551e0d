// Stand-in for the host front's plug-in API: the kitchen orders, with only the members that the
// plug-in calls, and the plain classes that the in-memory front holds.
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        Idle,
        ProcessingComplete,
        Served
    }

    public interface IKitchenOrder
    {
        Guid Id { get; }
        int Number { get; }
        Guid BaseOrderId { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
        OrderType OrderType { get; }
        Waiter Waiter { get; }
    }

    public interface IKitchenOrderCookingItem
    {
        bool Deleted { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
    }

    public interface IKitchenOrderProductItem : IKitchenOrderCookingItem
    {
        Product Product { get; }
        decimal Amount { get; }
        /// <summary>
        /// Set once the item is cooked.
        /// </summary>
        DateTime? Processing4BeginTime { get; }
        IReadOnlyList<KitchenOrderModifierItem> Modifiers { get; }
    }

    /// <summary>
    /// The kitchen order as the in-memory front holds it.
    /// </summary>
    public class KitchenOrder : IKitchenOrder
    {
        public Guid Id { get; set; }
        public int Number { get; set; }
        public Guid BaseOrderId { get; set; }
        public IReadOnlyList<IKitchenOrderCookingItem> Items { get; set; } = new IKitchenOrderCookingItem[0];
        public OrderType OrderType { get; set; }
        public Waiter Waiter { get; set; }
    }

    public class KitchenOrderProductItem : IKitchenOrderProductItem
    {
        public bool Deleted { get; set; }
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
        public Product Product { get; set; }
        public decimal Amount { get; set; }
        public DateTime? Processing4BeginTime { get; set; }
        public IReadOnlyList<KitchenOrderModifierItem> Modifiers { get; set; } = new KitchenOrderModifierItem[0];
    }

    public class KitchenOrderModifierItem
    {
        public Product Product { get; set; }
        public decimal Amount { get; set; }
        public DateTime? Processing4BeginTime { get; set; }
        /// <summary>
        /// A separate modifier has a processing status of its own.
        /// </summary>
        public bool IsSeparate { get; set; }
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
    }

    public class Product
    {
        public string Name { get; set; }
        /// <summary>
        /// Null for a product that has none.
        /// </summary>
        public CookingPlaceType CookingPlaceType { get; set; }
    }

    public class CookingPlaceType
    {
        public string Name { get; set; }
    }

    public class OrderType
    {
        public string Name { get; set; }
    }

    public class Waiter
    {
        public string Name { get; set; }
    }
}
