using AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs;
using AccessMonitorDataManager.Models;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AccessMonitorDataManager.Controls.Dialogs
{
    /// <summary>
    /// A templated dialog shown over the main window: ShowAsync adds it to the shell's root grid and
    /// returns the result that a derived dialog sets on DismissTaskSource; the dialog is then removed.
    /// </summary>
    public abstract class BaseDialogControl<T> : Control, IDialog<T>
    {
        protected BaseDialogControl()
        {
            // The keyboard focus moves into the dialog each time it is shown and stays among its
            // parts, so keys answer the dialog and not the view under it.
            Focusable = false;
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Cycle);
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Cycle);
            Loaded += (sender, e) => MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        protected TaskCompletionSource<DialogResult> DismissTaskSource { get; private set; }

        public async Task<DialogResult> ShowAsync(T parameter)
        {
            // The shell's content is a grid, so the dialog covers the whole window.
            var host = (Panel)Application.Current.MainWindow.Content;

            // A dialog already shown is not added again; its caller waits for the same answer.
            if (DismissTaskSource == null || DismissTaskSource.Task.IsCompleted)
            {
                DismissTaskSource = new TaskCompletionSource<DialogResult>();
                host.Children.Add(this);
            }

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
