namespace AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs
{
    /// <summary>
    /// Диалог сохранения изменений: Yes сохраняет, Canceled отменяет изменения
    /// </summary>
    public interface ISaveChangesDialog : IDialog<string>
    {
    }
}
