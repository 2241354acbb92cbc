/*
 * Checks what happens at start-up. A missing configuration is written once with defaults. A file
 * named on the command line is read and written back by a separate Gidget.exe process run under
 * mono. TopMost follows StayOnTop. Pressing the text saves the strip's current location. Each test
 * first gets a fresh application folder through XDG_DATA_HOME.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Gidget.Tests.GidgetTestHost;

namespace Gidget.Tests
{
    public class StartTests
    {
        [Fact]
        public void MissingConfigurationIsWrittenWithDefaultsOnce()
        {
            NewApplicationFolder();
            // The first start writes the defaults; the second start, below, must read them back
            // without adding a second gidget or location.
            new GidgetForm().Dispose();

            using (var form = new GidgetForm())
            {
                var configuration = ReadConfiguration(ConfigurationFile);
                Assert.Single(configuration.Gidgets);
                var location = Assert.Single(configuration.GidgetLocations);
                // A new location records the virtual screen's size as its desktop size.
                Assert.Equal(SystemInformation.VirtualScreen.Size, new Size(location.DesktopWidth, location.DesktopHeight));
                // The first tray menu item shows the configuration name.
                Assert.Equal("Default", Field<NotifyIcon>(form, "gidgetNotifyIcon").ContextMenuStrip.Items[0].Text);
            }
        }

        [Fact]
        public void ConfigurationFileNamedOnTheCommandLineIsRead()
        {
            // The child process inherits XDG_DATA_HOME, so the bare name "Other.json" is looked up
            // in this folder.
            string otherFile = Path.Combine(NewApplicationFolder(), "Other.json");
            File.WriteAllText(otherFile, "{\"ConfigurationName\":\"Other\"}");

            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gidget.exe")}\" Other.json") { UseShellExecute = false };
            using (var gidget = Process.Start(start))
            {
                try
                {
                    // The program writes back what it read, with every setting filled in.
                    var until = DateTime.Now.AddSeconds(30);
                    // The test waits up to 30 s for the write-back; the extra 500 ms lets the
                    // write finish before the file is read.
                    while (!File.ReadAllText(otherFile).Contains("GidgetLocations") && DateTime.Now < until)
                    {
                        Thread.Sleep(200);
                    }
                    Thread.Sleep(500);

                    var configuration = ReadConfiguration(otherFile);
                    Assert.Equal("Other", configuration.ConfigurationName);
                    Assert.Equal("Default", Assert.Single(configuration.Gidgets).GidgetName);
                    Assert.Single(configuration.GidgetLocations);
                    // Reading the named file must not create the default GidgetConfig.json.
                    Assert.False(File.Exists(ConfigurationFile));
                }
                finally
                {
                    // The program does not exit on its own, so it is killed even when an assert
                    // fails.
                    gidget.Kill();
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StripStaysOnTopOnlyWhenSet(bool stayOnTop)
        {
            using (var form = CreateForm(new GidgetConfig { StayOnTop = stayOnTop, Gidgets = new List<Gidget>() }))
            {
                var until = DateTime.Now.AddSeconds(1);
                // Pumping messages for one second lets the form's queued start-up work run before
                // TopMost is read.
                while (DateTime.Now < until)
                {
                    Application.DoEvents();
                }

                Assert.Equal(stayOnTop, form.TopMost);
            }
        }

        [Fact]
        public void PressOnTheTextSavesTheStripLocation()
        {
            using (var form = CreateForm(new GidgetConfig(true)))
            {
                form.Location = new Point(40, 300);

                // Calls the label's OnMouseDown as a left press at (5,5); the press must write the
                // form's location at that moment to the file.
                Call(Field<Label>(form, "messageLbl"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

                var location = Assert.Single(ReadConfiguration(ConfigurationFile).GidgetLocations);
                Assert.Equal(new Point(40, 300), new Point(location.LocationX, location.LocationY));
                Assert.False(Field<bool>(form, "_pauseAllTimers"));
            }
        }
    }
}
