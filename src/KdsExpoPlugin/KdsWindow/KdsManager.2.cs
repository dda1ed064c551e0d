/*
 * Polls the host for kitchen orders on a timer, keeps those still in progress and turns them into
 * display models for the kitchen window. Each tick replaces cookingOrders under syncRoot and
 * rebuilds KdsOrder snapshots, grouping each order's items through KdsItemGroupService. A tap in
 * the window comes back through OnOrderReadyClick. That method marks the whole order complete in
 * the host, drops it from cookingOrders and redraws without waiting for the next tick. Both paths
 * hand the rebuilt list to the window manager after leaving the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;
using Timer = System.Threading.Timer;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    sealed class KdsManager : IDisposable
    {
        readonly CompositeDisposable subscriptions = new CompositeDisposable();

        readonly Timer timer;
        readonly KdsWindowManager kdsWindowManager;

        readonly KdsItemGroupService itemGroupService = new KdsItemGroupService();

        /// <summary>
        /// Replaced wholesale on each tick and shrunk by successful taps; it is read and written
        /// only under syncRoot.
        /// </summary>
        List<IKitchenOrder> cookingOrders = new List<IKitchenOrder>();

        /// <summary>
        /// Guards cookingOrders between ticks and taps. ShowOrUpdate runs outside it: the window's
        /// Dispatcher.Invoke would otherwise wait for a tap that waits for this lock.
        /// </summary>
        readonly object syncRoot = new object();

        public KdsManager()
        {
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            var currencyIsoName = restaurant.Currency.IsoName;
            var fractionalPartLength = restaurant.Currency.FractionalPartLength;

            // The window gets the host currency's ISO name and fraction length, and
            // OnOrderReadyClick as the callback for taps.
            kdsWindowManager = new KdsWindowManager(currencyIsoName, fractionalPartLength, OnOrderReadyClick);
            // A due time of zero runs the first poll at once, and later polls follow every
            // RefreshRateInSeconds (1.5 by default) on thread-pool threads. Ticks can therefore
            // overlap each other and taps, which is why the shared list is only touched under
            // syncRoot.
            timer = new Timer(KdsTimerCallback, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(Properties.Settings.Default.RefreshRateInSeconds));
        }

        private void KdsTimerCallback(object state)
        {
            // Fetched before taking the lock, so a slow host call does not block taps.
            var kitchenOrders = PluginContext.Operations.GetKitchenOrders();
            List<KdsOrder> kdsOrders;

            lock (syncRoot)
            {
                // An order stays only if it has at least one non-deleted item and no non-deleted
                // item is Served or ProcessingComplete. Example: items [in progress, deleted]
                // stay; [in progress, ProcessingComplete] drop the whole order; all-deleted items
                // drop it too.
                cookingOrders = kitchenOrders.Where(order =>
                {
                    var activeItems = order.Items.Where(item => !item.Deleted);
                    if (!activeItems.Any())
                        return false;

                    return activeItems.All(item => item.ProcessingStatus != KitchenOrderItemProcessingStatus.Served && item.ProcessingStatus != KitchenOrderItemProcessingStatus.ProcessingComplete);
                }).ToList();

                kdsOrders = GetKdsOrders(cookingOrders);
            }
            kdsWindowManager.ShowOrUpdate(kdsOrders);
        }

        private List<KdsOrder> GetKdsOrders(List<IKitchenOrder> orders)
        {
            var kdsOrders = new List<KdsOrder>();
            foreach (var kitchenOrder in cookingOrders)
            {
                // The base order supplies the gross sum. If the host cannot find it, the kitchen
                // order is logged and left off the display for this build only.
                var baseOrder = PluginContext.Operations.TryGetOrderById(kitchenOrder.BaseOrderId);
                if (baseOrder == null)
                {
                    PluginContext.Log.Warn($"Cannot find base order by id for order no.{kitchenOrder.Number}. The order skipped.");
                    continue;
                }

                var id = kitchenOrder.Id;
                var orderNumber = kitchenOrder.Number;
                // A missing order type or waiter falls back to fixed labels instead of failing the
                // build.
                var orderTypeName = kitchenOrder.OrderType != null ? kitchenOrder.OrderType.Name : "Empty order type";
                var cashierName = kitchenOrder.Waiter?.Name ?? "Cashier";
                var grossSales = baseOrder.ResultSum;
                var itemGroups = itemGroupService.GetItemGroups(kitchenOrder.Items);

                var order = new KdsOrder(id, orderNumber, orderTypeName, cashierName, grossSales, itemGroups);
                kdsOrders.Add(order);
            }
            return kdsOrders;
        }

        private void OnOrderReadyClick(KdsOrder kdsOrder)
        {
            // AllCooked is read from the snapshot the window showed. A tap on an order with any
            // uncooked item does nothing, not even logging.
            if (!kdsOrder.AllCooked)
                return;

            PluginContext.Log.Info($"Tap to order no.{kdsOrder.OrderNumber}. Mark as READY.");

            List<KdsOrder> kdsOrders;
            lock (syncRoot)
            {
                // Looked up by id in the current list, which a tick may have replaced since that
                // snapshot. If the order has left the cooking set, the tap is only logged and the
                // display is not redrawn.
                var kitchenOrder = cookingOrders.FirstOrDefault(o => o.Id == kdsOrder.KitchenOrderId);
                if (kitchenOrder == null)
                {
                    PluginContext.Log.Warn($"User marked order no.{kdsOrder.OrderNumber} as ready but the plugin cannot find order with this number. Most likely the order is already in Ready or Served status.");
                    return;
                }

                var cookingItems = kitchenOrder.Items;
                // Every item plus the IsSeparate modifiers of product items go to the host in one
                // status change to ProcessingComplete.
                var modifiers = kitchenOrder.Items.OfType<IKitchenOrderProductItem>().SelectMany(item => item.Modifiers).Where(mod => mod.IsSeparate).ToList();

                var isChanged = PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, cookingItems, modifiers, KitchenOrderItemProcessingStatus.ProcessingComplete);
                if (!isChanged)
                {
                    PluginContext.Log.Warn($"Cannot mark order no.{kitchenOrder.Number} as Ready. Most likely there were some changes during status changing.");
                    return;
                }

                // Removing the order at once lets the redraw below drop it before the next tick
                // reads the new status from the host.
                cookingOrders.Remove(kitchenOrder);

                kdsOrders = GetKdsOrders(cookingOrders);
            }
            kdsWindowManager.ShowOrUpdate(kdsOrders);
        }

        public void Dispose()
        {
            subscriptions.Dispose();
            timer.Dispose();
        }
    }
}
