/*
 * Holds a snapshot of one kitchen order for the display, with its items held under string group
 * keys. The item count and the cooked flag are recomputed from those groups on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models
{
    public class KdsOrder
    {
        public Guid KitchenOrderId { get; }
        public int OrderNumber { get; }
        public string OrderTypeName { get; }

        public string CashierName { get; }
        public decimal GrossSales { get; }
        public Dictionary<string, List<KdsItem>> ItemGroups { get; }
        public int NumberOfItems => CalculateNumberOfItems();
        public bool AllCooked => IsAllCooked();

        public KdsOrder(Guid id, int orderNumber, string orderTypeName, string cashierName, decimal grossSales, Dictionary<string, List<KdsItem>> itemGroups)
        {
            KitchenOrderId = id;
            OrderNumber = orderNumber;
            OrderTypeName = orderTypeName;
            CashierName = cashierName;
            GrossSales = grossSales;
            ItemGroups = itemGroups;
        }

        private int CalculateNumberOfItems()
        {
            if (ItemGroups == null)
                return 0;

            // Quantities are summed across every group and the total is truncated to int, so 1.5
            // and 1 give 2.
            return (int)ItemGroups.SelectMany(group => group.Value).Sum(item => item.Qty);
        }

        private bool IsAllCooked()
        {
            // An order whose groups hold no items counts as all cooked, since All over nothing is
            // true.
            return ItemGroups.SelectMany(group => group.Value).All(item => item.Cooked);
        }
    }
}
