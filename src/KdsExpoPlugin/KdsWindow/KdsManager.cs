/*
 * Keeps a display of kitchen orders that are still cooking, and marks an order ready when its card
 * is tapped. A one-shot timer callback takes the host's kitchen orders and keeps those with no
 * served or completed item. It looks up each order's amount, builds display models through the
 * order factory and hands them to the window manager, then schedules the next run. A tap on a card
 * comes back through OnOrderReadyClick, which uses the cookingOrders snapshot from the last
 * refresh. The tap and the refresh share that list and the disposed flag under syncRoot, so they
 * never run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Properties;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    internal sealed class KdsManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Read once when the manager is built, so a later change to the setting has no effect on a
        /// running manager.
        /// </summary>
        private readonly TimeSpan refreshPeriod = TimeSpan.FromSeconds(Settings.Default.RefreshRateInSeconds);

        private readonly KdsOrderFactory orderFactory;

        private readonly KdsWindowManager kdsWindowManager;
        private readonly Timer timer;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Set once by Dispose under syncRoot and never cleared; the callback, the rescheduler and
        /// the tap handler each check it under the same lock.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Snapshot from the last refresh that succeeded. MarkOrderReady looks up the tapped order
        /// only here, so a tap can act only on an order that refresh saw. A failed refresh keeps
        /// the previous list.
        /// </summary>
        private List<IKitchenOrder> cookingOrders = new List<IKitchenOrder>();
        /// <summary>
        /// Decides whether a refresh failure is written to the log. It also reports, through
        /// Recovered, how many failures were held back once refreshing works again.
        /// </summary>
        private readonly RepeatedErrorFilter refreshErrors = new RepeatedErrorFilter();
        /// <summary>
        /// GetKdsOrders consults this before each missing-base-order warning and passes it every
        /// current kitchen order id after each pass.
        /// </summary>
        private readonly ReportOnceSet<Guid> missingBaseOrders = new ReportOnceSet<Guid>();
        #endregion

        #region Construction

        public KdsManager()
        {
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            var currencyName = restaurant.Currency.IsoName;
            var currencyFractionalLength = restaurant.Currency.FractionalPartLength;

            // Invalid map entries do not stop construction; each one is only logged as a warning
            // and the rest of the map is used.
            var cookingPlaceTypeGroupMap = CookingPlaceTypeGroupMap.Parse(Settings.Default.CookingPlaceTypeGroups, Settings.Default.DefaultGroupName);

            foreach (var entry in cookingPlaceTypeGroupMap.InvalidEntries)
            {
                PluginContext.Log.Warn($"CookingPlaceTypeGroups: entry '{entry}' skipped (empty cooking place type or group name).");
            }

            orderFactory = new KdsOrderFactory(new KdsItemGroupService(cookingPlaceTypeGroupMap));
            // The currency name and fractional length only shape how totals are printed.
            // OnOrderReadyClick is the path by which a tap on a card header reaches this class.
            kdsWindowManager = new KdsWindowManager(currencyName, currencyFractionalLength,
                OnOrderReadyClick);
            // The timer is made stopped and started only once the field holds it, so the first
            // callback always finds it to reschedule. Due time zero with an infinite period fires
            // once. Each later run is scheduled only after the callback finishes, so refreshes
            // never overlap even when one takes longer than refreshPeriod.
            timer = new Timer(KdsTimerCallback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        #endregion

        #region Event handlers
        private void KdsTimerCallback(object state)
        {
            try
            {
                // Holding the lock for the whole refresh means a tap waits until the new snapshot
                // and display are in place. Dispose also waits for a refresh already in progress.
                lock (syncRoot)
                {
                    if (disposed)
                    {
                        return;
                    }
                    // Failures from fetching, filtering or displaying are caught here so the next
                    // tick still runs. When Recovered returns true after such failures, the
                    // held-back count is logged once as info.
                    try
                    {
                        // If GetKitchenOrders or the filter throws, this assignment never happens
                        // and taps keep using the previous snapshot.
                        cookingOrders = GetCookingOrders(PluginContext.Operations.GetKitchenOrders());
                        var kdsOrders = GetKdsOrders(cookingOrders);
                        kdsWindowManager.ShowOrUpdate(kdsOrders);

                        int suppressedCount;
                        if (refreshErrors.Recovered(out suppressedCount))
                        {
                            PluginContext.Log.Info($"The KDS window refreshes again (the last error repeated {suppressedCount} more time(s) without logging).");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (refreshErrors.ShouldLog(ex))
                        {
                            LogError($"Cannot refresh the KDS window (repeats of this error are not logged): {ex}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches what escapes the inner handler, for example a failure inside the filter
                // or logging calls there.
                LogError($"Cannot refresh the KDS window: {ex}");
            }
            finally
            {
                // The timer period is infinite, so if this call were skipped after an exception,
                // refreshing would stop for good.
                ScheduleNextRefresh();
            }
        }        
        
        private void ScheduleNextRefresh()
        {
            try
            {
                // Dispose sets the flag under this lock before it disposes the timer, so Change
                // here never runs after the flag is set.
                lock (syncRoot)
                {
                    if (!disposed)
                    {
                        timer.Change(refreshPeriod, Timeout.InfiniteTimeSpan);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError($"Cannot schedule the next KDS refresh: {ex}");
            }
        }

        /// <summary>
        /// Keeps an order only if it has at least one non-deleted item and none of its non-deleted
        /// items is Served or ProcessingComplete. For example, an order with one cooking item and
        /// one completed item is dropped whole. An order whose only Served item is deleted stays.
        /// An order with only deleted items is dropped.
        /// </summary>
        private static List<IKitchenOrder> GetCookingOrders(IEnumerable<IKitchenOrder> kitchenOrders)
        {
            return kitchenOrders
                .Where(order =>
                {
                    var activeItems = order.Items.Where(item => !item.Deleted);
                    if (!activeItems.Any())
                    {
                        return false;
                    }

                    return activeItems.All(item =>
                        item.ProcessingStatus != KitchenOrderItemProcessingStatus.Served &&
                        item.ProcessingStatus != KitchenOrderItemProcessingStatus.ProcessingComplete);
                })
                .ToList();
        }

        /// <summary>
        /// Builds display models in the same order as the input, skipping kitchen orders whose base
        /// order the host cannot return. The base order is looked up again on every call, including
        /// the re-render after a tap.
        /// </summary>
        private List<KdsOrder> GetKdsOrders(List<IKitchenOrder> orders)
        {
            var kdsOrders = new List<KdsOrder>();
            foreach (var kitchenOrder in orders)
            {
                var order = PluginContext.Operations.TryGetOrderById(kitchenOrder.BaseOrderId);
                if (order == null)
                {
                    if (missingBaseOrders.ShouldReport(kitchenOrder.Id))
                    {
                        PluginContext.Log.Warn($"Cannot find base order by id for order no.{kitchenOrder.Number}. The order skipped.");
                    }

                    continue;
                }

                // The amount shown on the card is the base order's ResultSum, not a sum over the
                // kitchen items.
                kdsOrders.Add(orderFactory.Create(kitchenOrder, order.ResultSum));
            }

            // Passes the ids of every input order, skipped ones included, after the loop.
            missingBaseOrders.RetainOnly(orders.Select(o => o.Id));

            return kdsOrders;
        }

        /// <summary>
        /// Runs on the caller's thread, which is the window's for a tap. It takes the same lock as
        /// the refresh, and exceptions are logged rather than thrown back into the window.
        /// </summary>
        private void OnOrderReadyClick(KdsOrder kdsOrder)
        {
            try
            {
                lock (syncRoot)
                {
                    if (!disposed)
                    {
                        MarkOrderReady(kdsOrder);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError($"Cannot mark order no.{kdsOrder.OrderNumber} as Ready: {ex}");
            }
        }

        /// <summary>
        /// Ignores taps on orders not fully cooked, the same cases the window greys out. It sets
        /// every item of the snapshot order to ProcessingComplete in one host call. On success it
        /// drops the order locally and redraws at once instead of waiting for the next tick.
        /// </summary>
        private void MarkOrderReady(KdsOrder kdsOrder)
        {
            if (!kdsOrder.AllCooked)
            {
                return;
            }

            PluginContext.Log.Info($"Tap to order no.{kdsOrder.OrderNumber}. Mark as READY.");

            var order = cookingOrders.FirstOrDefault(o => o.Id == kdsOrder.KitchenOrderId);
            if (order == null)
            {
                PluginContext.Log.Warn($"User marked order no.{kdsOrder.OrderNumber} as ready but the plugin cannot find order with this number. Most likely the order is already in Ready or Served status.");
                return;
            }

            var itemsToUpdate = order.Items;
            // Besides the items, only modifiers flagged IsSeparate on product items are passed to
            // the status change.
            var modifiersToUpdate = order.Items.OfType<IKitchenOrderProductItem>()
                .SelectMany(item => item.Modifiers)
                .Where(mod => mod.IsSeparate)
                .ToList();

            // On a false result nothing local changes; the card stays until a refresh no longer
            // lists the order.
            if (!PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(
                    order,
                    itemsToUpdate,
                    modifiersToUpdate,
                    KitchenOrderItemProcessingStatus.ProcessingComplete))
            {
                PluginContext.Log.Warn($"Cannot mark order no.{order.Number} as Ready. Most likely there were some changes during status changing.");
                return;
            }

            // Removing the order from the snapshot keeps a second tap on the stale card from
            // reaching the host again. This holds until the next refresh replaces the list.
            cookingOrders.Remove(order);
            kdsWindowManager.ShowOrUpdate(GetKdsOrders(cookingOrders));
        }

        private static void LogError(string message)
        {
            try
            {
                PluginContext.Log.Error(message);
            }
            catch
            {
                // Logging is best-effort; never let a logging failure escape a background callback.
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// The flag is set under the lock, so this blocks until a running refresh or tap finishes.
        /// After that, neither a waiting callback nor a tap does any work.
        /// </summary>
        public void Dispose()
        {
            lock (syncRoot)
            {
                disposed = true;
            }
            timer.Dispose();
        }

        #endregion

    }
}
