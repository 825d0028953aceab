using System.Threading.Tasks;
using AccessMonitorDataManager.Models;

namespace AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs
{
    /// <summary>
    /// Интерфейс диалога без передачи параметров (да/нет/отмена)
    /// </summary>
    public interface IDialog
    {
        void Dismiss();
    }

    /// <summary>
    /// Интерфейс диалога с передачей параметров (да/нет/отмена)
    /// </summary>
    public interface IDialog<in T> : IDialog
    {
        /// <summary>
        /// Because T is contravariant, a dialog taking a base type can serve as a dialog of a
        /// derived type.
        /// </summary>
        Task<DialogResult> ShowAsync(T parameter);
    }
}
