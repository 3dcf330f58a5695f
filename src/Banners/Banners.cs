using System;
using System.Threading.Tasks;
using System.Windows;

namespace taldario.PDFCreator.Setup.Banners
{
    public interface IBannerManager
    {
        /// <summary>
        /// The banner for the slot, or null where there is none.
        /// </summary>
        Task<IBanner> GetBanner(string slot);
    }

    public interface IBanner
    {
    }

    /// <summary>
    /// Shown inside the setup window. The element is built only on first use.
    /// </summary>
    public class InlineBanner : IBanner
    {
        public InlineBanner(Func<UIElement> createElement)
        {
            UiElement = new Lazy<UIElement>(createElement);
        }

        public Lazy<UIElement> UiElement { get; }
    }

    /// <summary>
    /// Shown by a program of its own over the setup window.
    /// </summary>
    public class OverlayBanner : IBanner
    {
        public OverlayBanner(string exePath, string arguments)
        {
            ExePath = exePath;
            Arguments = arguments;
        }

        public string ExePath { get; }

        public string Arguments { get; }
    }
}
