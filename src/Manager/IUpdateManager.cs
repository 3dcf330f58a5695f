using System.Threading;
using System.Threading.Tasks;

namespace taldario.PDFCreator.Setup.GUI.Manager
{
    public interface IUpdateManager
    {
        /// <summary>
        /// True when a newer setup was downloaded and started, so this one should exit.
        /// </summary>
        Task<bool> CheckAndMaybeInstallUpdate(CancellationToken cancellationToken);
    }
}
