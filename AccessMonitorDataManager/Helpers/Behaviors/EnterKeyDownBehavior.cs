using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace AccessMonitorDataManager.Helpers.Behaviors
{
  /// <summary>
  /// Runs Command when Enter is pressed on the attached element and the command can execute; the
  /// command always receives a null parameter.
  /// </summary>
  public class EnterKeyDownBehavior : Behavior<FrameworkElement>
  {
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
      nameof(Command),
      typeof(ICommand),
      typeof(EnterKeyDownBehavior),
      new PropertyMetadata(null));

    public ICommand Command
    {
      get => (ICommand) GetValue(CommandProperty);
      set => SetValue(CommandProperty, value);
    }

    protected override void OnAttached()
    {
      AssociatedObject.KeyDown += OnKeyDown;
      base.OnAttached();
    }

    protected override void OnDetaching()
    {
      AssociatedObject.KeyDown -= OnKeyDown;
      base.OnDetaching();
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      // CanExecute is asked first, as a disabled button would be, because a command's Execute does
      // not ask it.
      if (e.Key == Key.Return && Command != null && Command.CanExecute(null))
      {
        // Marking the key handled stops the Enter press from also reaching parent elements or a
        // default button.
        e.Handled = true;
        Command.Execute(null);
      }
    }
  }
}
