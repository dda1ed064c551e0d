/*
 * Runs an order display window on its own STA background thread and feeds it order lists. The
 * first ShowOrUpdate call, or any call after that thread has ended, starts a thread that builds
 * the window with those orders and blocks in ShowDialog. Later calls pass the orders to the live
 * window. When the window closes or fails, the thread clears the shared window reference, so the
 * next call opens a new window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    public class KdsWindowManager
    {
        private readonly Action<KdsOrder> _orderReadyClicked;
        private readonly string _currencyName;
        private readonly int _currencyFractionalLength;
        private readonly RepeatedErrorFilter _windowErrors = new RepeatedErrorFilter();
        private System.Threading.Thread _windowThread;
        /// <summary>
        /// Written by the window thread and read by callers of ShowOrUpdate; it is null while no
        /// window exists or before the thread has created it.
        /// </summary>
        private volatile KdsWindow _window;

        public KdsWindowManager(string currencyName, int currencyFractionalLength, Action<KdsOrder> orderReadyClicked)
        {
            _currencyName = currencyName;
            _currencyFractionalLength = currencyFractionalLength;
            _orderReadyClicked = orderReadyClicked;
        }

        public void ShowOrUpdate(List<KdsOrder> kdsOrders)
        {
            if (_windowThread == null || !_windowThread.IsAlive)
            {
                _windowThread = new System.Threading.Thread(() => RunWindow(kdsOrders));
                // WPF windows need a single-threaded apartment thread, and a background thread
                // does not keep the process alive.
                _windowThread.SetApartmentState(System.Threading.ApartmentState.STA);
                _windowThread.IsBackground = true;
                _windowThread.Start();
            }
            else
            {
                _window?.UpdateData(kdsOrders);
            }
        }

        private void RunWindow(List<KdsOrder> firstOrders)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            dispatcher.UnhandledException += (sender, e) =>
            {
                LogWindowError(e.Exception);
                // Marking the exception handled keeps the dispatcher and the window running
                // instead of ending the thread.
                e.Handled = true;
            };
            try
            {
                _window = new KdsWindow(_currencyName, _currencyFractionalLength, _orderReadyClicked);
                _window.UpdateData(firstOrders);
                _window.ShowDialog();

                int suppressed;
                // A normal close clears the error streak, so the same fault after the window
                // reopens is logged again.
                lock (_windowErrors)
                    _windowErrors.Recovered(out suppressed);
                Log(log => log.Info("The KDS window was closed; it opens again on the next refresh."));
            }
            catch (Exception exception)
            {
                LogWindowError(exception);
            }
            finally
            {
                _window = null;
                dispatcher.InvokeShutdown();
            }
        }

        /// <summary>
        /// Writes a window error to the log; only the first occurrence of a repetition is written.
        /// </summary>
        private void LogWindowError(Exception error)
        {
            bool shouldLog;
            lock (_windowErrors)
                shouldLog = _windowErrors.ShouldLog(error);
            if (shouldLog)
                Log(log => log.Error($"KDS window error (repeats of this error are not logged): {error}"));
        }

        /// <summary>
        /// Logging failures are swallowed so they cannot disturb the window thread or its error
        /// handling.
        /// </summary>
        private static void Log(Action<ILog> write)
        {
            try
            {
                write(PluginContext.Log);
            }
            catch
            {
            }
        }
    }
}
