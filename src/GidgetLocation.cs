using System.Windows.Forms;

namespace Gidget
{
    /// <summary>
    /// Where the strip stands on a desktop of one size; a new one belongs to the current desktop.
    /// </summary>
    public class GidgetLocation
    {
        public int DesktopHeight { get; set; } = SystemInformation.VirtualScreen.Height;

        public int DesktopWidth { get; set; } = SystemInformation.VirtualScreen.Width;

        public int LocationX { get; set; }

        public int LocationY { get; set; }

        public int LabelOffsetFromRight { get; set; }

        public GidgetLocation Clone()
        {
            return (GidgetLocation)MemberwiseClone();
        }
    }
}
