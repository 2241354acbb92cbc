/*
 * Lets the user pick one of the JSON configuration files in the application folder. The
 * constructor lists every .json file there and preselects the file in use. Confirming by button or
 * double-click records the chosen name and closes the dialog with DialogResult.Yes, which the
 * caller uses to restart with that file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Gidget
{
    public partial class GidgetSwitchConfigurationForm : Form
    {
        public string SelectedConfigurationFile { get; set; }

        public GidgetSwitchConfigurationForm(string currentConfigurationFilePath, string applicationDirectoryPath)
        {
            InitializeComponent();
            string selectedConfigurationFile = Path.GetFileName(currentConfigurationFilePath);
            foreach (string jsonFilePath in Directory.GetFiles(applicationDirectoryPath, "*.json"))
            {
                string jsonFileName = Path.GetFileName(jsonFilePath);
                configurationListBox.Items.Add(jsonFileName);
                if (jsonFileName == selectedConfigurationFile)
                {
                    // Setting Text on the list box selects the item with that text, marking the
                    // configuration in use.
                    configurationListBox.Text = selectedConfigurationFile;
                }
            }
        }

        private void Switch()
        {
            // With nothing selected the property keeps its earlier value, yet the dialog still
            // closes with Yes.
            if (configurationListBox.SelectedItem != null)
            {
                SelectedConfigurationFile = configurationListBox.Text;
            }

            DialogResult = DialogResult.Yes;
            Close();
        }

        private void SwitchBtn_Click(object sender, EventArgs e)
        {
            Switch();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ConfigurationListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Switch();
        }
    }
}
