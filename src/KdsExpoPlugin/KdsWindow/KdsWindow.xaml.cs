/*
 * Builds, entirely in code, a borderless window placed over the primary screen with a minimize
 * button in its top-right corner. UpdateData rebuilds every order card on the window's dispatcher
 * and flows the cards top to bottom into columns by measured height. The columns sit side by side
 * inside a scroll viewer that the user drags with the pointer. A tap on a card header passes that
 * order to the callback given to the constructor. The preview drag handlers tell a drag from a tap
 * with a dead zone. A double-click scrolls back to the top-left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Properties;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    public class KdsWindow : System.Windows.Window
    {
        #region Fields

        private readonly StackPanel _columnsPanel;
        private readonly ScrollViewer _scrollViewer;

        /// <summary>
        /// Called with a card's order when its header is tapped. It may be null, in which case taps
        /// do nothing.
        /// </summary>
        private readonly Action<KdsOrder> _orderReadyClicked;
        private readonly string _currencyName;
        private readonly int _currencyFractionalLength;

        private Point _lastMousePosition;
        private bool _isMouseDragging;

        /// <summary>
        /// These settings are read once per window, so changing them needs a new window.
        /// </summary>
        private readonly double OrderWidth = Settings.Default.OrderWidth;
        private readonly double KdsFontSize = Settings.Default.FontSize;
        private readonly string TotalTextFormat = Settings.Default.TotalTextFormat;

        #endregion

        #region Constructor

        public KdsWindow(string currencyName, int currencyFractionalLength, Action<KdsOrder> orderReadyClicked)
        {
            _currencyName = currencyName;
            _currencyFractionalLength = currencyFractionalLength;
            _orderReadyClicked = orderReadyClicked;

            WindowStyle = System.Windows.WindowStyle.None;
            ResizeMode = System.Windows.ResizeMode.NoResize;
            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            Title = "KDS EXPO";

            var primary = System.Windows.Forms.Screen.PrimaryScreen;
            var dpi = VisualTreeHelper.GetDpi(this);
            var scale = dpi.DpiScaleY;
            // Screen bounds are in device pixels and WPF positions in device-independent units, so
            // each is divided by the DPI scale. For example, 1920 pixels at a scale of 1.5 gives a
            // width of 1280. Only the vertical scale is used for both axes.
            Left = primary.Bounds.Left / scale;
            Top = primary.Bounds.Top / scale;
            // A setting of 0 means full screen size. Any other value is used as-is in
            // device-independent units, without DPI scaling.
            Width = Settings.Default.WindowWidthInPixels == 0 ? primary.Bounds.Width / scale : Settings.Default.WindowWidthInPixels;
            Height = Settings.Default.WindowHeightInPixels == 0 ? primary.Bounds.Height / scale : Settings.Default.WindowHeightInPixels;

            _columnsPanel = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                Background = new SolidColorBrush(Color.FromRgb(85, 85,85)),
            };

            _scrollViewer = new ScrollViewer()
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = _columnsPanel
            };

            _scrollViewer.PreviewMouseLeftButtonDown += ScrollViewer_MouseLeftButtonDown;
            _scrollViewer.PreviewMouseMove += ScrollViewer_MouseMove;
            _scrollViewer.PreviewMouseLeftButtonUp += ScrollViewer_MouseLeftButtonUp;
            _scrollViewer.MouseDoubleClick += ScrollViewer_MouseDoubleClick;

            var minimizeIcon = new Rectangle
            {
                Width = 16,
                Height = 2,
                Fill = Brushes.White,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                Margin = new Thickness(0, 10, 0, 0)
            };

            var minimizeButton = new Button
            {
                Width = 25,
                Height = 25,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Background = new SolidColorBrush(Color.FromRgb(55, 55, 55)),
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.White,
                Content = minimizeIcon
            };

            minimizeButton.Click += delegate (object sender, RoutedEventArgs e)
            {
                WindowState = WindowState.Minimized;
            };

            // Both children sit in the same grid cell. The button is added second, so it is drawn
            // over the scroll viewer in the top-right corner.
            var mainGrid = new Grid();
            mainGrid.Children.Add(_scrollViewer);
            mainGrid.Children.Add(minimizeButton);
            Content = mainGrid;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Queues the rebuild on the window's dispatcher and returns before it runs, so it can be
        /// called from a timer thread. The list is read later on that dispatcher, so the caller
        /// must not change it after the call. Each call clears and rebuilds every card.
        /// </summary>
        public void UpdateData(List<KdsOrder> kdsOrders)
        {
            this.Dispatcher.InvokeAsync(() =>
            {
                _columnsPanel.Children.Clear();

                // ActualHeight is 0 until the window has been laid out, so the set Height is used
                // then. 25 is subtracted to match the minimize button's height; for example, a
                // Height of 1080 leaves 1055 per column.
                var availableHeight = this.ActualHeight > 0 ? this.ActualHeight - 25 : this.Height - 25;

                // Create the first column of orders
                var currentColumn = CreateColumn();
                double currentColumnHeight = 0;

                foreach (var order in kdsOrders)
                {
                    // Build the card and measure its desired size
                    var card = CreateOrderCard(order);
                    card.Width = OrderWidth;
                    // Measuring with unlimited height gives the card's natural height before it is
                    // placed in a column.
                    card.Measure(new Size(OrderWidth, double.PositiveInfinity));

                    // The clamp affects only packing. A card taller than a column counts as
                    // exactly one column's height, so the next card always starts a new column.
                    double cardHeight = Math.Min(card.DesiredSize.Height, availableHeight);

                    // If this card doesn't fit and the column isn't empty,
                    // start a new column in _columnsPanel
                    if (currentColumnHeight > 0 && (currentColumnHeight + cardHeight) > availableHeight)
                    {
                        // For example, with 1000 available, a column holding 600 and a next card
                        // of 500, 1100 exceeds 1000 and the card opens a new column. A card of 400
                        // would stay, filling the column to exactly 1000.
                        currentColumn = CreateColumn();
                        currentColumnHeight = 0;
                    }

                    currentColumn.Children.Add(card);

                    currentColumnHeight += cardHeight;
                }
            });
        }

        /// <summary>
        /// Each column joins _columnsPanel as soon as it is made, so columns appear left to right
        /// in creation order. An update with no orders still leaves one empty column.
        /// </summary>
        private StackPanel CreateColumn()
        {
            var column = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                Width = OrderWidth
            };

            _columnsPanel.Children.Add(column);
            return column;
        }

        /// <summary>
        /// Each card is a bordered scroll viewer holding the header and then one section per item
        /// group.
        /// </summary>
        private Border CreateOrderCard(KdsOrder order)
        {
            var orderItemsPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical
            };

            var orderContainer = new ScrollViewer()
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Content = orderItemsPanel
            };

            var orderBorder = new Border()
            {
                Background = Brushes.White,
                Margin = new Thickness(3),
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Color.FromRgb(180, 180, 180)),
                CornerRadius = new CornerRadius(5),
                Child = orderContainer
            };

            orderItemsPanel.Children.Add(CreateOrderHeader(order));

            // Groups are ordered by name with the default string comparer, whatever order the
            // dictionary holds them in.
            foreach (KeyValuePair<string, List<KdsItem>> group in order.ItemGroups.OrderBy(group => group.Key))
            {
                orderItemsPanel.Children.Add(CreateItemGroup(group.Key, group.Value));
            }

            return orderBorder;
        }

        private UIElement CreateOrderHeader(KdsOrder order)
        {
            var orderHeader = new Grid
            {
                Background = new SolidColorBrush(Color.FromRgb(255, 150, 160)),
                Margin = new Thickness(0),
            };
            // The header grid has a background, so the whole header area, not just its text, takes
            // the tap.
            orderHeader.MouseLeftButtonUp += (s, e) =>
            {
                if (e.ClickCount == 2) return; // double-click resets scroll, not order
                _orderReadyClicked?.Invoke(order);
            };

            // Five auto rows: number and total share row 0, one on the left and one on the right.
            // The order type, cashier, ready marker and item count follow.
            orderHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            orderHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var orderNumber = new TextBlock()
            {
                Text = $"Order#{order.OrderNumber}",
                FontSize = KdsFontSize + 4,
                FontWeight = FontWeights.Bold,
            };
            Grid.SetRow(orderNumber, 0);
            orderHeader.Children.Add(orderNumber);

            // Builds a pattern with optional digits up to the currency's fractional length. For
            // example, a length of 2 gives "0.##", so 12.50 prints as "12.5" and 12 prints as
            // "12". A length of 0 rounds to whole units. TotalTextFormat receives the amount as
            // {0} and the currency name as {1}.
            var fractionFormat = _currencyFractionalLength > 0 ? "0." + new string('#', _currencyFractionalLength) : "0";

            var orderTotal = new TextBlock()
            {
                Text = string.Format(TotalTextFormat, order.GrossSales.ToString(fractionFormat), _currencyName),
                FontSize = KdsFontSize + 4,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
            };
            Grid.SetRow(orderTotal, 0);
            orderHeader.Children.Add(orderTotal);

            var orderTypeName = new TextBlock()
            {
                Text = order.OrderTypeName,
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
            };
            Grid.SetRow(orderTypeName, 1);
            orderHeader.Children.Add(orderTypeName);

            var cashierName = new TextBlock()
            {
                Text = order.CashierName,
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
            };
            Grid.SetRow(cashierName, 2);
            orderHeader.Children.Add(cashierName);

            var orderReady = new TextBlock()
            {
                Text = ">>>READY>>>",
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
            };
            // The ready marker is always shown and only greyed when not everything is cooked. This
            // matches MarkOrderReady, which ignores taps on such orders.
            if (!order.AllCooked)
            {
                orderReady.Foreground = new SolidColorBrush(Color.FromRgb(120, 120, 120));
            }
            Grid.SetRow(orderReady, 3);
            orderHeader.Children.Add(orderReady);

            var orderItemsCount = new TextBlock()
            {
                Text = $"# of Items: {order.NumberOfItems}",
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
            };
            Grid.SetRow(orderItemsCount, 4);
            orderHeader.Children.Add(orderItemsCount);

            return orderHeader;
        }

        private UIElement CreateItemGroup(string groupName, List<KdsItem> items)
        {
            var itemGroupPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
            };

            // Upper-casing uses the current culture.
            var groupText = new TextBlock()
            {
                Text = groupName.ToUpper(),
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(Color.FromRgb(40, 80, 40)),
                Background = new SolidColorBrush(Color.FromRgb(230, 220, 255)),
                Padding = new Thickness(12, 7, 12, 7),
            };

            itemGroupPanel.Children.Add(groupText);

            foreach (var item in items)
            {
                itemGroupPanel.Children.Add(CreateItem(item));
            }

            return itemGroupPanel;
        }

        private UIElement CreateItem(KdsItem item)
        {
            var itemPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
            };

            // A cooked item gets a green background; other items keep the card's white.
            if (item.Cooked)
            {
                itemPanel.Background = new SolidColorBrush(Color.FromRgb(220, 240, 220)); //green: state=success
            }

            var itemGrid = new Grid()
            {
                Margin = new Thickness(12, 6, 12, 6),
            };
            // The name column takes the remaining width, and the auto column keeps the quantity at
            // the right edge.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var itemNameText = new TextBlock
            {
                Text = item.Name,
                FontSize = KdsFontSize,
                FontWeight = FontWeights.SemiBold,
            };
            Grid.SetColumn(itemNameText, 0);
            itemGrid.Children.Add(itemNameText);

            // The "0.##" format drops trailing zeros: 2 prints as x2, 1.5 as x1.5, and 1.255
            // rounds to x1.26.
            var itemQtyText = new TextBlock
            {
                Text = $"x{item.Qty:0.##}",
                FontSize = KdsFontSize,
                FontWeight = FontWeights.SemiBold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
            };
            Grid.SetColumn(itemQtyText, 1);
            itemGrid.Children.Add(itemQtyText);

            itemPanel.Children.Add(itemGrid);

            if (item.Modifiers != null)
            {
                foreach (var modifier in item.Modifiers)
                {
                    // A modifier's quantity is printed only when above 1, so quantities of 1 or
                    // 0.5 both show the name alone.
                    var modifierText = new TextBlock
                    {
                        Text = modifier.Qty > 1 ? $"{modifier.Name} x{modifier.Qty:0.##}" : modifier.Name,
                        FontSize = KdsFontSize-2,
                        FontWeight = FontWeights.SemiBold,
                        Margin = new Thickness(16, 2, 0, 0)
                    };
                    itemPanel.Children.Add(modifierText);
                }
            }

            return itemPanel;
        }

        #endregion

        #region Scroll viewer dragging events

        /// <summary>
        /// As a preview event on the scroll viewer, this sees every press inside it, header presses
        /// included, before the header does. It records the start point for the drag.
        /// </summary>
        private void ScrollViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2) return; // double-click resets scroll, not order

            _lastMousePosition = e.GetPosition(_scrollViewer);
            // SubTree capture still sends the release to the card header under the pointer, so a
            // tap reaches the Ready handler.
            Mouse.Capture(_scrollViewer, CaptureMode.SubTree);
        }

        private void ScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            // Capture is held only between press and release, so moves without a press are
            // ignored.
            if (!_scrollViewer.IsMouseCaptured) return;

            Point currentPosition = e.GetPosition(_scrollViewer);
            // _lastMousePosition stays at the press point until dragging starts, so the dead-zone
            // test measures total movement from the press.
            var totalDeltaX = currentPosition.X - _lastMousePosition.X;
            var totalDeltaY = currentPosition.Y - _lastMousePosition.Y;

            if (!_isMouseDragging)
            {
                // Do nothing until the accumulated movement leaves the drag dead zone
                if (Math.Abs(totalDeltaX) < Settings.Default.DragDeadZoneInPixels && Math.Abs(totalDeltaY) < Settings.Default.DragDeadZoneInPixels)
                    return;

                _isMouseDragging = true;
            }
            // On the first dragging move this delta still runs from the press point. For example,
            // with a dead zone of 10, a 6-pixel move does nothing, and at 12 pixels the content
            // jumps the full 12 to catch up with the pointer.
            var deltaX = currentPosition.X - _lastMousePosition.X;
            var deltaY = currentPosition.Y - _lastMousePosition.Y;

            // Offsets are reduced by the pointer movement so the content follows the pointer:
            // dragging right by 12 lowers the horizontal offset by 12.
            _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset - deltaX);
            _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - deltaY);
            _lastMousePosition = currentPosition;
        }

        private void ScrollViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release that ends a drag is no tap on the header below it.
            if (_isMouseDragging) e.Handled = true;
            // Reset so the next press starts inside the dead zone again.
            _isMouseDragging = false;
            _scrollViewer.ReleaseMouseCapture();
        }

        /// <summary>
        /// The second press of a double-click returns early without capture. Here any capture and
        /// drag state are cleared before scrolling to the top-left.
        /// </summary>
        private void ScrollViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _isMouseDragging = false;
            _scrollViewer.ReleaseMouseCapture();
            _scrollViewer.ScrollToHome();
        }

        #endregion
    }
}
