using AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs;
using AccessMonitorDataManager.Models;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AccessMonitorDataManager.Controls.Dialogs
{
    /// <summary>
    /// A templated dialog shown over the main window: ShowAsync adds it to the shell's root grid and
    /// returns the result that a derived dialog sets on DismissTaskSource; the dialog is then removed.
    /// </summary>
    public abstract class BaseDialogControl<T> : Control, IDialog<T>
    {
        protected TaskCompletionSource<DialogResult> DismissTaskSource { get; private set; }

        public async Task<DialogResult> ShowAsync(T parameter)
        {
            DismissTaskSource = new TaskCompletionSource<DialogResult>();

            // The shell's content is a grid, so the dialog covers the whole window.
            var host = (Panel)Application.Current.MainWindow.Content;
            host.Children.Add(this);

            DialogResult result = await DismissTaskSource.Task;

            host.Children.Remove(this);
            return result;
        }

        /// <summary>
        /// Closes the dialog with OperationResult.None when no button has answered yet.
        /// </summary>
        public void Dismiss()
        {
            DismissTaskSource?.TrySetResult(new DialogResult());
        }
    }
}
