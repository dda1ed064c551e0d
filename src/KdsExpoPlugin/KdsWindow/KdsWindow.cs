/*
 * Shows kitchen orders as cards in a WPF window placed at the right edge of the primary screen,
 * stacks the cards top to bottom in fixed-width columns that run left to right, and lets the user
 * pan by dragging. UpdateData rebuilds the whole view on the window's dispatcher: it clears the
 * columns, builds each card from a header and its item groups, measures the card and opens a new
 * column when the card would not fit. A click on an order header hands that order to the callback
 * given to the constructor. The preview mouse handlers share _lastMousePosition and
 * _isMouseDragging: a press records the point and captures the mouse, a move pans once the dead
 * zone is passed, and a release or double-click resets both.
 */
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow
{
    public class KdsWindow : Window
    {
        /// <summary>
        /// Horizontal container that holds one vertical StackPanel per column. UpdateData empties
        /// it and refills it on each call.
        /// </summary>
        readonly StackPanel _columnsPanel;
        /// <summary>
        /// Outer viewer that scrolls across columns in both directions. It is also the target of
        /// the drag-to-pan handlers and of mouse capture.
        /// </summary>
        readonly ScrollViewer _scrollViewer;

        /// <summary>
        /// Receives the order whose header was clicked. It can be null, and the header handler
        /// checks for that before calling it.
        /// </summary>
        private readonly Action<KdsOrder> _orderReadyClicked;

        private readonly string _currencyName;

        private readonly int _currencyFractionalLength;

        /// <summary>
        /// These three settings are read once, when the window is built, so a later settings change
        /// shows only in a new window.
        /// </summary>
        private readonly double OrderWidth = Settings.Default.OrderWidth;
        private readonly double KdsFontSize = Settings.Default.FontSize;
        private readonly string TotalTextFormat = Settings.Default.TotalTextFormat;

        /// <summary>
        /// Pointer position in scroll viewer coordinates at the press, or after the last pan step.
        /// Pan deltas are measured from it.
        /// </summary>
        private Point _lastMousePosition;
        private bool _isMouseDragging;

        public KdsWindow(string currencyName, int currencyFractionalLength, Action<KdsOrder> orderReadyClicked)
        {

            _currencyName = currencyName;
            _currencyFractionalLength = currencyFractionalLength;
            _orderReadyClicked = orderReadyClicked;

            Topmost = false;
            ResizeMode = ResizeMode.CanResize;

            Title = "KDS EXPO";

            var screen = System.Windows.Forms.Screen.PrimaryScreen;
            var dpi = VisualTreeHelper.GetDpi(this);
            var fullHeight = screen.Bounds.Height;
            // A setting of 0 means full screen height. Screen bounds are in device pixels, so the
            // value is divided by the DPI scale to get WPF units; for example, 2160 at 150% scale
            // gives a height of 1440.
            Height = Settings.Default.WindowHeightInPixels == 0 ? fullHeight / dpi.DpiScaleY : Settings.Default.WindowHeightInPixels;
            Width = Settings.Default.WindowWidthInPixels;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Top = 0;
            // Right-aligns the window with the primary screen's right edge. The edge is scaled to
            // WPF units before the width is subtracted.
            Left = (screen.Bounds.Right / dpi.DpiScaleY) - Width;

            _columnsPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Background = new SolidColorBrush(Color.FromRgb(85, 85, 85))
            };

            _scrollViewer = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = _columnsPanel,
            };

            // Preview events reach the scroll viewer before the cards under the pointer, so a drag
            // can be tracked anywhere over the content.
            _scrollViewer.PreviewMouseLeftButtonDown += ScrollViewer_MouseLeftButtonDown;
            _scrollViewer.PreviewMouseMove += ScrollViewer_MouseMove;
            _scrollViewer.PreviewMouseLeftButtonUp += ScrollViewer_MouseLeftButtonUp;
            _scrollViewer.MouseDoubleClick += ScrollViewer_MouseDoubleClick;

            Content = _scrollViewer;
        }

        /// <summary>
        /// May be called from any thread. Dispatcher.Invoke runs the rebuild on the window's thread
        /// and blocks the caller until the rebuild ends.
        /// </summary>
        public void UpdateData(List<KdsOrder> kdsOrders)
        {
            Dispatcher.Invoke(() =>
            {
                _columnsPanel.Children.Clear();

                // Before the window has been laid out, ActualHeight is 0, so the requested Height
                // is used instead. Removing 25 leaves room for the horizontal scroll bar.
                double columnHeight = ActualHeight > 0 ? ActualHeight - 25 : Height - 25;

                StackPanel currentColumn = CreateColumn();
                double currentColumnHeight = 0;

                foreach (var order in kdsOrders)
                {
                    var card = CreateOrderCard(order);

                    card.Width = OrderWidth;
                    // The card is measured at the column width with unlimited height, so
                    // DesiredSize gives its full natural height before any column is chosen.
                    card.Measure(new Size(OrderWidth, double.PositiveInfinity));

                    // A card taller than a column counts as exactly one full column, so the next
                    // card always goes into a new column.
                    double cardHeight = Math.Min(card.DesiredSize.Height, columnHeight);

                    // Example with columnHeight 975 and cards of 400, 400 and 300: after two cards
                    // the column holds 800, and 800 + 300 exceeds 975, so the third card opens a
                    // new column. The check that the column already has height means a card always
                    // lands in an empty column, even when it is oversized, so no column is left
                    // empty.
                    if (currentColumnHeight > 0 && currentColumnHeight + cardHeight > columnHeight)
                    {
                        currentColumn = CreateColumn();

                        currentColumnHeight = 0;
                    }

                    currentColumn.Children.Add(card);

                    currentColumnHeight += cardHeight;
                }
            });
        }

        /// <summary>
        /// Adds the new column to _columnsPanel at once, so the order of the columns follows the
        /// order of the cards.
        /// </summary>
        private StackPanel CreateColumn()
        {
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Width = OrderWidth
            };
            _columnsPanel.Children.Add(stackPanel);
            return stackPanel;
        }


        /// <summary>
        /// Wraps the header and the item groups in a scroll viewer inside a rounded white border.
        /// Width and measuring are set by UpdateData.
        /// </summary>
        private Border CreateOrderCard(KdsOrder order)
        {
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
            };

            var scrollViewer = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Content = stackPanel,
            };

            var border = new Border
            {
                Background = Brushes.White,
                Margin = new Thickness(3),
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Color.FromRgb(180, 180, 180)),
                CornerRadius = new CornerRadius(5),
                Child = scrollViewer,
            };

            stackPanel.Children.Add(CreateOrderHeader(order));

            // Groups are sorted by their key, so the same order always lists its groups in the
            // same sequence.
            foreach (var group in order.ItemGroups.OrderBy((group) => group.Key))
            {
                stackPanel.Children.Add(CreateItemGroup(group.Key, group.Value));
            }

            return border;
        }


        private UIElement CreateOrderHeader(KdsOrder order)
        {
            var headerGrid = new Grid
            {
                Background = new SolidColorBrush(Color.FromRgb(255, 150, 160)),
                Margin = new Thickness(0),
            };

            // A single click anywhere on the header reports the order. The second click of a
            // double-click is skipped so that it only resets the scroll through the window's
            // double-click handler.
            headerGrid.MouseLeftButtonUp += (s, e) =>
            {
                if (e.ClickCount == 2) return;
                _orderReadyClicked?.Invoke(order);
            };

            // Five auto-sized rows: number and total, order type, cashier, status, and item count.
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var orderNumberText = new TextBlock
            {
                Text = $"Order#{order.OrderNumber}",
                FontSize = KdsFontSize + 4,
                FontWeight = FontWeights.Bold,
            };
            Grid.SetRow(orderNumberText, 0);
            headerGrid.Children.Add(orderNumberText);

            // For 2 fractional digits the format is "0.##", so 12.5 shows as "12.5" and 12 as
            // "12". For 0 digits it is "0", which rounds to a whole number.
            var fractionalFormat = _currencyFractionalLength > 0 ? "0." + new string('#', _currencyFractionalLength) : "0";
            var totalText = new TextBlock
            {
                Text = string.Format(TotalTextFormat, order.GrossSales.ToString(fractionalFormat), _currencyName),
                FontSize = KdsFontSize + 4,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Right,
            };
            // Shares row 0 with the order number. Right alignment keeps the two apart at opposite
            // ends of the row.
            Grid.SetRow(totalText, 0);
            headerGrid.Children.Add(totalText);

            var orderTypeText = new TextBlock
            {
                Text = order.OrderTypeName,
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
            };
            Grid.SetRow(orderTypeText, 1);
            headerGrid.Children.Add(orderTypeText);

            var cashierText = new TextBlock
            {
                Text = order.CashierName,
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            Grid.SetRow(cashierText, 2);
            headerGrid.Children.Add(cashierText);

            // The status text always reads the same, and it only shows full color when every item
            // is cooked.
            var statusText = new TextBlock
            {
                Text = ">>>READY>>>",
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            if (!order.AllCooked)
            {
                statusText.Foreground = new SolidColorBrush(Color.FromRgb(120, 120, 120));
            }
            Grid.SetRow(statusText, 3);
            headerGrid.Children.Add(statusText);

            var numItemsText = new TextBlock
            {
                Text = $"# of Items: {order.NumberOfItems}",
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            Grid.SetRow(numItemsText, 4);
            headerGrid.Children.Add(numItemsText);

            return headerGrid;
        }

        private UIElement CreateItemGroup(string groupName, List<KdsItem> items)
        {
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical
            };

            // Group names are shown upper-cased as a shaded title bar above that group's items.
            var groupTitle = new TextBlock
            {
                Text = groupName.ToUpper(),
                FontSize = KdsFontSize,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(Color.FromRgb(40, 80, 40)),
                Background = new SolidColorBrush(Color.FromRgb(230, 220, 255)),
                Padding = new Thickness(12, 7, 12, 7)
            };

            stackPanel.Children.Add(groupTitle);

            foreach (var item in items)
            {
                stackPanel.Children.Add(CreateItem(item));
            }

            return stackPanel;
        }

        private UIElement CreateItem(KdsItem item)
        {
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
            };

            // Cooked items get a pale green background. Items that are not cooked keep the card's
            // white background.
            if (item.Cooked)
            {
                stackPanel.Background = new SolidColorBrush(Color.FromRgb(220, 240, 220));
            }

            var itemInfo = new Grid
            {
                Margin = new Thickness(12, 6, 12, 6)
            };

            // The star column gives the name all width left over. The auto column keeps the
            // quantity flush right.
            itemInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            itemInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var itemNameText = new TextBlock
            {
                Text = item.Name,
                FontSize = KdsFontSize,
                FontWeight = FontWeights.SemiBold
            };
            Grid.SetColumn(itemNameText, 0);
            itemInfo.Children.Add(itemNameText);

            var qtyText = new TextBlock
            {
                Text = $"x{item.Qty:0.##}",
                FontSize = KdsFontSize,
                FontWeight = FontWeights.SemiBold,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn(qtyText, 1);
            itemInfo.Children.Add(qtyText);

            stackPanel.Children.Add(itemInfo);

            if (item.Modifiers != null)
            {
                foreach (var modifier in item.Modifiers)
                {
                    var modifierText = new TextBlock
                    {
                        Text = modifier.Qty > 1 ? $"{modifier.Name} x{modifier.Qty:0.##}" : modifier.Name,
                        FontSize = KdsFontSize - 2,
                        FontWeight = FontWeights.SemiBold,
                        Margin = new Thickness(16, 2, 0, 0),
                    };
                    stackPanel.Children.Add(modifierText);
                }
            }

            return stackPanel;
        }

        private void ScrollViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click of a double-click still records the point and captures the mouse.
            // The double-click handler later releases the capture.
            if (e.ClickCount == 2) return;
            _lastMousePosition = e.GetPosition(_scrollViewer);
            // Capture keeps move events coming while the pointer leaves the scroll viewer during a
            // drag; SubTree capture still sends the release to the header under the pointer.
            Mouse.Capture(_scrollViewer, CaptureMode.SubTree);
        }

        private void ScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            // Only moves made while the scroll viewer holds the capture, meaning between a press
            // and a release, pan the view.
            if (!_scrollViewer.IsMouseCaptured) return;

            var currentPos = e.GetPosition(_scrollViewer);

            var deltaX = currentPos.X - _lastMousePosition.X;
            var deltaY = currentPos.Y - _lastMousePosition.Y;

            if (!_isMouseDragging)
            {
                // Until a drag starts, _lastMousePosition stays at the press point, so the dead
                // zone is measured from there. With a 10 px zone, a move of (4, 6) is ignored and
                // a move of (12, 0) starts the drag.
                if (Math.Abs(deltaX) < Settings.Default.DragDeadZoneInPixels && Math.Abs(deltaY) < Settings.Default.DragDeadZoneInPixels)
                {
                    return;
                }
                _isMouseDragging = true;
            }

            var dx = currentPos.X - _lastMousePosition.X;
            var dy = currentPos.Y - _lastMousePosition.Y;

            // Subtracting the delta makes the content follow the pointer: dragging right by 30
            // lowers the horizontal offset by 30.
            _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset - dx);
            _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - dy);

            _lastMousePosition = currentPos;
        }

        private void ScrollViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release that ends a drag is no click on the header below it.
            if (_isMouseDragging) e.Handled = true;
            // Reset on every release, so the next press starts in the dead zone again.
            _isMouseDragging = false;
            _scrollViewer.ReleaseMouseCapture();
        }


        /// <summary>
        /// Clears any drag state and returns the view to the top-left corner.
        /// </summary>
        private void ScrollViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _isMouseDragging = false;
            _scrollViewer.ReleaseMouseCapture();
            _scrollViewer.ScrollToHome();
        }
    }
}
