/*
 * Turns one kitchen order and its gross amount into the display model the window draws. It puts in
 * fixed placeholder text when the order type or the waiter is missing, and leaves item grouping to
 * the group service given at construction.
 */
using System;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    /// <summary>
    /// Converts kitchen orders coming from Resto Front into <see cref="KdsOrder"/> view models
    /// which the KDS window is able to render.
    /// </summary>
    public sealed class KdsOrderFactory
    {
        /// <summary>
        /// Placeholders shown on the card; for example a kitchen order with a null Waiter shows
        /// "Cashier" on the cashier line.
        /// </summary>
        public const string NoOrderTypeName = "Empty order type";
        public const string NoCashierName = "Cashier";

        private readonly KdsItemGroupService itemGroupService;

        public KdsOrderFactory(KdsItemGroupService itemGroupService)
        {
            this.itemGroupService = itemGroupService ?? throw new ArgumentNullException(nameof(itemGroupService));
        }

        public KdsOrder Create(IKitchenOrder kitchenOrder, decimal grossSales)
        {
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            var orderTypeName = kitchenOrder.OrderType?.Name ?? NoOrderTypeName;
            var cashierName = kitchenOrder.Waiter?.Name ?? NoCashierName;

            var itemGroups = itemGroupService.GetItemGroups(kitchenOrder.Items);

            return new KdsOrder(kitchenOrder.Id, kitchenOrder.Number, orderTypeName, cashierName, grossSales, itemGroups);
        }
    }
}
