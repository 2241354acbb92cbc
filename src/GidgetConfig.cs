/*
 * Holds a whole configuration: animation timings, window behaviour, colour, Pushover settings, the
 * gidgets and a list of saved positions keyed by desktop size. Clone deep-copies every part,
 * including each gidget and each location. Position lookups read the current virtual screen size
 * from Windows Forms and pick the location saved for exactly that height and width, adding one
 * when none exists. Setting the position therefore always writes to an entry held in
 * GidgetLocations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Gidget
{
    public class GidgetConfig
    {
        public string ConfigurationName { get; set; } = "Default";

        public int AnimationInInterval { get; set; } = 25;

        public int AnimationOutInterval { get; set; } = 25;

        public int AnimationDisplayDelay { get; set; } = 5000;

        public bool StayOnTop { get; set; } = true;

        public string Color { get; set; } = "White";

        public PushoverConfiguration PushoverConfiguration { get; set; } = new PushoverConfiguration();

        public List<Gidget> Gidgets { get; set; } = new List<Gidget>();

        public List<GidgetLocation> GidgetLocations { get; set; } = new List<GidgetLocation>();

        /// <summary>
        /// Every new instance, including those made by Clone, starts with one default gidget and
        /// one default location.
        /// </summary>
        public GidgetConfig(bool includeDefaults=false)
        {
            Gidgets.Add(new Gidget());
            GidgetLocations.Add(new GidgetLocation());
        }

        public GidgetConfig Clone()
        {
            return new GidgetConfig
            {
                ConfigurationName = this.ConfigurationName,
                AnimationInInterval = this.AnimationInInterval,
                AnimationOutInterval = this.AnimationOutInterval,
                AnimationDisplayDelay = this.AnimationDisplayDelay,
                StayOnTop = this.StayOnTop,
                Color = this.Color,
                PushoverConfiguration = this.PushoverConfiguration.Clone(),
                Gidgets = this.Gidgets.Select(g => g.Clone()).ToList(),
                GidgetLocations = this.GidgetLocations.Select(gl => gl.Clone()).ToList()
            };
        }

        public void SetActiveGidgetLocation(int locationX, int locationY, int labelOffsetFromRight)
        {
            var activeLocation = this.GetActiveGidgetLocation();
            activeLocation.LocationX = locationX;
            activeLocation.LocationY = locationY;
            activeLocation.LabelOffsetFromRight = labelOffsetFromRight;
        }

        public GidgetLocation GetActiveGidgetLocation()
        {
            var vwScreenHeight = SystemInformation.VirtualScreen.Height;
            var vwScreenWidth = SystemInformation.VirtualScreen.Width;

            // Both dimensions must match, so a screen with the same width but a different height
            // counts as a separate layout.
            var locationResult = GidgetLocations.FirstOrDefault(gl => gl.DesktopHeight == vwScreenHeight && gl.DesktopWidth == vwScreenWidth);

            if (locationResult != null)
            {
                return locationResult;
            }
            else
            {
                var newLocation = new GidgetLocation();
                GidgetLocations.Add(newLocation);
                return newLocation;
            }
        }
    }
}
