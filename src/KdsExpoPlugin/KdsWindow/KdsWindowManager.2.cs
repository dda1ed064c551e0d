/*
 * Runs the orders window on its own STA thread and routes each new order list to it. The first
 * call, or a call after the window closes, starts a new thread that builds the window, loads the
 * orders and shows it. Later calls pass the orders to the running window.
 */
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    public class KdsWindowManager
    {
        private readonly Action<KdsOrder> _orderReadyClicked;

        private readonly string _currencyName;

        private readonly int _currencyFractionalLength;

        Thread _windowThread;
        /// <summary>
        /// Set on the window thread and read from the caller's thread.
        /// </summary>
        KdsWindow _window;

        public KdsWindowManager(string currencyName, int currencyFractionalLength, Action<KdsOrder> orderReadyClicked)
        {
            _currencyName = currencyName;
            _currencyFractionalLength = currencyFractionalLength;
            _orderReadyClicked = orderReadyClicked;
        }

        public void ShowOrUpdate(List<KdsOrder> kdsOrders)
        {
            // A thread that is no longer alive means the window was closed, so a new one is made.
            if (_windowThread == null || !_windowThread.IsAlive)
            {
                _windowThread = new Thread(() =>
                {
                    // WPF objects belong to the thread that creates them, so the window is built
                    // on this thread.
                    _window = new KdsWindow(_currencyName, _currencyFractionalLength, _orderReadyClicked);

                    _window.UpdateData(kdsOrders);

                    // ShowDialog runs its own message loop and returns only when the window
                    // closes; the dispatcher is then shut down so the thread ends.
                    _window.ShowDialog();

                    Dispatcher.CurrentDispatcher.InvokeShutdown();
                });

                // WPF requires an STA thread.
                _windowThread.SetApartmentState(ApartmentState.STA);

                // A background thread does not keep the process alive after the host exits.
                _windowThread.IsBackground = true;

                _windowThread.Start();
            }
            else
            {
                _window?.UpdateData(kdsOrders);
            }
        }
    }
}
