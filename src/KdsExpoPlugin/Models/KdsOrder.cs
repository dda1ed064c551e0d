/*
 * Snapshot of one kitchen order for display, holding its header values and the grouped item lines
 * built by KdsItemGroupService. Its item count and cooked state are computed from the groups on
 * every read rather than stored.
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

        public int NumberOfItems
        {
            get { return CalculateNumberOfItems(); }
        }

        public bool AllCooked
        {
            get { return IsAllCooked(); }
        }

        public KdsOrder(Guid id, int orderNumber, string orderTypeName, string cashierName, decimal grossSales, 
            Dictionary<string, List<KdsItem>> itemGroups)
        {
            this.KitchenOrderId = id;
            this.OrderNumber = orderNumber;
            this.OrderTypeName = orderTypeName;
            this.CashierName = cashierName;
            this.GrossSales = grossSales;
            this.ItemGroups = itemGroups;
        }

        private int CalculateNumberOfItems()
        {
            if (ItemGroups == null)
            {
                return 0;
            }

            // Sums line quantities across all groups and truncates toward zero: lines of 1.5 and 2
            // give 3.5, reported as 3. Nested modifier quantities are not counted, but lifted
            // modifier lines are.
            return (int)ItemGroups.SelectMany(group => group.Value).Sum(item => item.Qty);
        }

        private bool IsAllCooked()
        {
            // True when every line in every group is cooked, and also true for an order with no
            // lines.
            return ItemGroups.SelectMany(group => group.Value).All(item => item.Cooked);
        }
    }
}
