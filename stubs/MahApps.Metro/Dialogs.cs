// Stand-in for MahApps.Metro dialogs (not served by NuGet here): message dialogs become a
// MessageBox over the window, and the progress dialog a small non-modal window it owns.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle { Affirmative }

    public enum MessageDialogResult { Negative, Affirmative }

    public class MetroDialogSettings
    {
        public string NegativeButtonText { get; set; }
        public bool AnimateShow { get; set; }
        public bool AnimateHide { get; set; }
    }

    public static class DialogManager
    {
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            // This stub shows a blocking MessageBox and ignores style and settings, so
            // NegativeButtonText never appears. MahApps shows an in-window dialog and completes
            // the task when that dialog closes.
            var result = MessageBox.Show(window, message, title, MessageBoxButton.OK) == MessageBoxResult.OK
                ? MessageDialogResult.Affirmative
                : MessageDialogResult.Negative;
            return Task.FromResult(result);
        }

        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message,
            bool isCancelable = false, MetroDialogSettings settings = null)
        {
            // isCancelable and settings are ignored here.
            var bar = new ProgressBar { Height = 16, Maximum = 1 };
            var dialog = new Window
            {
                Title = title,
                Owner = window,
                MinWidth = 300,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new StackPanel
                {
                    Margin = new Thickness(16),
                    Children = { new TextBlock { Text = message, Margin = new Thickness(0, 0, 0, 8) }, bar }
                }
            };
            dialog.Show();
            return Task.FromResult(new ProgressDialogController(dialog, bar));
        }
    }

    public class ProgressDialogController
    {
        private readonly Window _window;
        private readonly ProgressBar _bar;

        internal ProgressDialogController(Window window, ProgressBar bar)
        {
            _window = window;
            _bar = bar;
        }

        public void SetIndeterminate() => _bar.IsIndeterminate = true;

        public Task CloseAsync()
        {
            _window.Close();
            return Task.CompletedTask;
        }
    }
}
