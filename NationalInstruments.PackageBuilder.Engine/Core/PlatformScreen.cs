using System.Linq;
using System.Windows;
using Screen = System.Windows.Forms.Screen;

namespace NationalInstruments.Core
{
    /// <summary>
    /// A display screen of this machine.
    /// </summary>
    public sealed class PlatformScreen
    {
        private PlatformScreen()
        {
        }

        /// <summary>
        /// The screen that holds point; with DefaultToNull, null when no screen does.
        /// </summary>
        public static PlatformScreen ScreenFromPoint(Point point, PlatformMonitorDefaultBehavior defaultBehavior)
        {
            var screen = Screen.AllScreens.FirstOrDefault(s => s.Bounds.Contains((int)point.X, (int)point.Y));
            return screen == null ? null : new PlatformScreen();
        }
    }
}
