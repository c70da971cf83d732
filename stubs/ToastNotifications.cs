// Stand-in for the ToastNotifications and ToastNotifications.Messages packages, which no registry
// here serves. It holds only what App.cs and the view models call: each message shows in a small
// borderless window at the bottom-right corner of the parent window, newer ones stacked above
// older ones, and closes after its lifetime or when the count is passed (oldest first).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    public class NotifierConfiguration
    {
        public WindowPositionProvider PositionProvider { get; set; }

        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }

        public Dispatcher Dispatcher { get; set; }
    }

    public class Notifier
    {
        private readonly Action<NotifierConfiguration> _configureAction;
        private readonly List<Window> _toasts = new List<Window>();
        private NotifierConfiguration _configuration;

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            _configureAction = configureAction;
        }

        /// <summary>
        /// The configuration is read at the first message, once the parent window exists.
        /// </summary>
        internal void Notify(string message, Brush background)
        {
            if (_configuration == null)
            {
                _configuration = new NotifierConfiguration();
                _configureAction(_configuration);
            }
            _configuration.Dispatcher.BeginInvoke(new Action(() => Show(message, background)));
        }

        private void Show(string message, Brush background)
        {
            var toast = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                Background = background,
                Content = new TextBlock
                {
                    Text = message,
                    Foreground = Brushes.White,
                    Margin = new Thickness(12, 8, 12, 8),
                    MaxWidth = 300,
                    TextWrapping = TextWrapping.Wrap
                }
            };
            toast.Closed += (sender, e) =>
            {
                _toasts.Remove(toast);
                _configuration.PositionProvider.Arrange(_toasts);
            };
            toast.ContentRendered += (sender, e) => _configuration.PositionProvider.Arrange(_toasts);
            _toasts.Add(toast);
            toast.Show();
            _configuration.LifetimeSupervisor.Supervise(toast, _toasts);
        }
    }
}

namespace ToastNotifications.Position
{
    public enum Corner
    {
        BottomRight
    }

    public class WindowPositionProvider
    {
        private readonly Window _parentWindow;
        private readonly double _offsetX;
        private readonly double _offsetY;

        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            _parentWindow = parentWindow;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        /// <summary>
        /// The oldest toast sits at the corner, inset by the offsets; each newer one above it.
        /// </summary>
        internal void Arrange(IList<Window> toasts)
        {
            var right = _parentWindow.Left + _parentWindow.ActualWidth - _offsetX;
            var bottom = _parentWindow.Top + _parentWindow.ActualHeight - _offsetY;
            foreach (var toast in toasts)
            {
                bottom -= toast.ActualHeight;
                toast.Left = right - toast.ActualWidth;
                toast.Top = bottom;
            }
        }
    }
}

namespace ToastNotifications.Lifetime
{
    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        public int Count { get; }

        public static MaximumNotificationCount FromCount(int count)
        {
            return new MaximumNotificationCount(count);
        }
    }

    public class TimeAndCountBasedLifetimeSupervisor
    {
        private readonly TimeSpan _notificationLifetime;
        private readonly MaximumNotificationCount _maximumNotificationCount;

        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            _notificationLifetime = notificationLifetime;
            _maximumNotificationCount = maximumNotificationCount;
        }

        /// <summary>
        /// Closes the toast when its lifetime ends, and the oldest open toasts while there are more
        /// than the maximum count.
        /// </summary>
        internal void Supervise(Window toast, IList<Window> toasts)
        {
            var timer = new DispatcherTimer { Interval = _notificationLifetime };
            timer.Tick += (sender, e) => toast.Close();
            toast.Closed += (sender, e) => timer.Stop();
            timer.Start();
            while (toasts.Count > _maximumNotificationCount.Count)
            {
                toasts[0].Close();
            }
        }
    }
}

namespace ToastNotifications.Messages
{
    public static class NotifierExtensions
    {
        public static void ShowSuccess(this Notifier notifier, string message)
        {
            notifier.Notify(message, Brushes.SeaGreen);
        }

        public static void ShowError(this Notifier notifier, string message)
        {
            notifier.Notify(message, Brushes.IndianRed);
        }

        public static void ShowInformation(this Notifier notifier, string message)
        {
            notifier.Notify(message, Brushes.SteelBlue);
        }
    }
}
