/*
 * Drives the configuration and switch dialogs the way a user would: each dialog is shown, a button
 * is clicked through its private field, and DialogResult is checked. Save is the only path that
 * should give Yes. The configuration test also saves the dialog's copy with the form's own private
 * save step, then reads the file back from disk.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Gidget.Tests.GidgetTestHost;

namespace Gidget.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ConfigurationDialogEditsACopyThatSaveWrites()
        {
            using (var form = CreateForm(new GidgetConfig(true)))
            {
                // This is the form's running configuration; the dialog receives it and works on a
                // clone.
                var running = Field<GidgetConfig>(form, "_gidgetConfiguration");
                using (var dialog = new GidgetConfigForm(running))
                {
                    dialog.GidgetConfiguration.ConfigurationName = "Edited";
                    dialog.GidgetConfiguration.Gidgets[0].PushoverCriteria.Token = "Total";
                    dialog.GidgetConfiguration.Gidgets.Add(new Gidget { GidgetName = "Added" });

                    // These checks pass only if Clone copies the Gidgets list and each
                    // PushoverCriteria too, not just the top object.
                    Assert.Equal("Default", running.ConfigurationName);
                    Assert.Null(Assert.Single(running.Gidgets).PushoverCriteria.Token);

                    // PerformClick does nothing on a control that cannot be selected, so the
                    // dialog has to be visible first.
                    dialog.Show();
                    Field<Button>(dialog, "saveBtn").PerformClick();
                    Assert.Equal(DialogResult.Yes, dialog.DialogResult);

                    // The save is called directly because the dialog itself only sets DialogResult
                    // and closes.
                    Call(form, "SaveGidgetConfiguration", ConfigurationFile, dialog.GidgetConfiguration);
                    var saved = ReadConfiguration(ConfigurationFile);
                    Assert.Equal("Edited", saved.ConfigurationName);
                    Assert.Equal(new[] { "Default", "Added" }, saved.Gidgets.Select(g => g.GidgetName));
                    Assert.Equal("Total", saved.Gidgets[0].PushoverCriteria.Token);
                }
            }
        }

        [Fact]
        public void ConfigurationDialogCancelIsNoSave()
        {
            using (var dialog = new GidgetConfigForm(new GidgetConfig(true)))
            {
                dialog.Show();
                Field<Button>(dialog, "cancelBtn").PerformClick();

                // cancelBtn carries DialogResult.Cancel, but all that matters here is that the
                // result is not Yes.
                Assert.NotEqual(DialogResult.Yes, dialog.DialogResult);
            }
        }

        [Fact]
        public void SwitchDialogListsTheJsonFilesWithTheCurrentOneSelected()
        {
            string folder = NewApplicationFolder();
            // notes.txt is here to show that files other than .json are left out of the list.
            foreach (string file in new[] { "A.json", "B.json", "notes.txt" })
            {
                File.WriteAllText(Path.Combine(folder, file), "{}");
            }

            using (var dialog = new GidgetSwitchConfigurationForm(Path.Combine(folder, "B.json"), folder))
            {
                var list = Field<ListBox>(dialog, "configurationListBox");
                // The order is sorted because the dialog's listing order is not part of the rule.
                Assert.Equal(new[] { "A.json", "B.json" }, list.Items.Cast<string>().OrderBy(name => name));
                Assert.Equal("B.json", list.SelectedItem);

                list.SelectedItem = "A.json";
                dialog.Show();
                Field<Button>(dialog, "switchBtn").PerformClick();

                Assert.Equal(DialogResult.Yes, dialog.DialogResult);
                // The selection comes back as the bare file name, not the full path that was
                // passed in.
                Assert.Equal("A.json", dialog.SelectedConfigurationFile);
            }
        }
    }
}
