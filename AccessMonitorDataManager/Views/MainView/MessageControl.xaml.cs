/*
 * A dismissible message panel: Message and IsSuccessMessage are bindable dependency properties. A
 * button click collapses the inner RootGrid, and each time the control itself becomes visible the
 * grid is shown again, so a dismissed message reappears on its next showing.
 */
namespace AccessMonitorDataManager.Views.MainView
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MessageControl
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsSuccessMessageProperty =
            DependencyProperty.Register("IsSuccessMessage", typeof(bool), typeof(MessageControl), new PropertyMetadata(false));

        public MessageControl()
        {
            InitializeComponent();
            IsVisibleChanged += MessageControlIsVisibleChanged;
        }

        public string Message
        {
            // Message defaults to an empty string, so this throws only when null reaches the
            // property without this setter, such as through SetValue or a binding.
            get => (string)GetValue(MessageProperty) ?? throw new InvalidOperationException("Message is null.");
            set => SetValue(MessageProperty, value ?? throw new ArgumentNullException(nameof(value), "Message cannot be set to null."));
        }

        public bool IsSuccessMessage
        {
            get => (bool)GetValue(IsSuccessMessageProperty);
            set => SetValue(IsSuccessMessageProperty, value);
        }

        private void MessageControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible matters; hiding the control leaves RootGrid as it is.
            if ((bool)e.NewValue)
            {
                RootGrid.Visibility = Visibility.Visible;
            }
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            RootGrid.Visibility = Visibility.Collapsed;
        }
    }
}
