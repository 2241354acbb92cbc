using System;
using System.Windows.Forms;

namespace Gidget
{
    public partial class GidgetConfigForm : Form
    {
        /// <summary>
        /// The edited copy; the configuration handed in stays as it was.
        /// </summary>
        public GidgetConfig GidgetConfiguration { get; set; }

        public GidgetConfigForm(GidgetConfig gidgetConfiguration)
        {
            InitializeComponent();
            GidgetConfiguration = gidgetConfiguration.Clone();
            configurationPropertyGrid.SelectedObject = GidgetConfiguration;
        }

        /// <summary>
        /// Only this path sets Yes, so only Save writes the file and restarts.
        /// </summary>
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
