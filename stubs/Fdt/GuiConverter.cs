// Stand-in for the maker's frame-component utilities (Cynorix.FrameComponent.Utilities), which are not served.
using System;
using System.Drawing;

namespace Cynorix.FrameComponent.Utilities
{
    public static class GuiConverter
    {
        private const double DipPerInch = 96.0;

        public static System.Windows.Size PixelToDip(Size pixelSize)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return new System.Windows.Size(pixelSize.Width * DipPerInch / graphics.DpiX, pixelSize.Height * DipPerInch / graphics.DpiY);
            }
        }
    }
}
