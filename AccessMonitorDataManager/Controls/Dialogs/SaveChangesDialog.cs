/*
 * Shows a yes/no prompt about saving changes. When the control template is applied, it looks up
 * the named template parts, fills the title and message from localized resources, and wires the
 * two buttons. The caller awaits the base class's DismissTaskSource and receives Yes or Canceled.
 * Any template part that is missing or of another type is simply skipped.
 */
using AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.Enums;
using System.Windows;
using System.Windows.Controls;

namespace AccessMonitorDataManager.Controls.Dialogs
{
    /// <summary>
    /// Asks whether to save changes. Each button completes DismissTaskSource with Yes or Canceled.
    /// </summary>
    public class SaveChangesDialog : BaseDialogControl<string>, ISaveChangesDialog
    {
        /// <summary>
        /// These must match the x:Name values in the control template; OkButton is the part bound
        /// to yesButton.
        /// </summary>
        private const string OkButtonName = "OkButton";
        private const string NoButtonName = "NoButton";
        private const string TitleTextBlockName = "TitleTextBlock";
        private const string MessageTextBlockName = "MessageTextBlock";
        
        private Button noButton;
        private Button yesButton;
        private Button cancelButton;
        private TextBlock titleTextBlock;
        private TextBlock messageTextBlock;

        private string message;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as-casts give null for a missing or mistyped part, so each part is checked
            // before use.
            noButton = GetTemplateChild(NoButtonName) as Button;
            yesButton = GetTemplateChild(OkButtonName) as Button;
            titleTextBlock = GetTemplateChild(TitleTextBlockName) as TextBlock;
            messageTextBlock = GetTemplateChild(MessageTextBlockName) as TextBlock;

            if (messageTextBlock != null)
            {
                message = AccessMonitorDataManager.Resources.Resources.SaveChangesString;
                messageTextBlock.Text = message;
            }

            if (noButton != null)
            {
                noButton.Click += OnNoClick;
            }
            if (yesButton != null)
            {
                yesButton.Click += OnAcceptClick;
            }

            if (titleTextBlock != null)
                titleTextBlock.Text = AccessMonitorDataManager.Resources.Resources.SaveTitleString;
        }

        private void OnNoClick(object sender, RoutedEventArgs e)
        {
            // "No" is reported as Canceled. TrySetResult makes any click after the first a no-op
            // instead of an exception.
            DismissTaskSource.TrySetResult(new DialogResult(){OperationResult = OperationResult.Canceled });
        }

        /// <summary>
        /// Both buttons complete the one task, so whichever is clicked first decides the result.
        /// </summary>
        private void OnAcceptClick(object sender, RoutedEventArgs routedEventArgs)
        {
            DismissTaskSource.TrySetResult(new DialogResult(){OperationResult = OperationResult.Yes });
        }
    }
}
