using System.Drawing;
using System.Windows.Forms;

namespace Gidget
{

    partial class GidgetForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label messageLbl;
        private System.Windows.Forms.NotifyIcon gidgetNotifyIcon;
        private System.Windows.Forms.ToolTip messageLblToolTip;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GidgetForm));
            this.messageLbl = new System.Windows.Forms.Label();
            this.gidgetNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.messageLblToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // messageLbl
            // 
            this.messageLbl.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.messageLbl.BackColor = System.Drawing.Color.Transparent;
            this.messageLbl.Font = new System.Drawing.Font("Segoe UI Semibold", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.messageLbl.ForeColor = System.Drawing.Color.White;
            this.messageLbl.Location = new System.Drawing.Point(309, 6);
            this.messageLbl.Name = "messageLbl";
            this.messageLbl.Size = new System.Drawing.Size(95, 25);
            this.messageLbl.TabIndex = 0;
            this.messageLbl.Text = "Loading...";
            this.messageLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.messageLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MessageLbl_MouseDown);
            this.messageLbl.MouseEnter += new System.EventHandler(this.MessageLbl_MouseEnter);
            // 
            // gidgetNotifyIcon
            // 
            this.gidgetNotifyIcon.Icon = ((System.Drawing.Icon) (resources.GetObject("gidgetNotifyIcon.Icon")));
            this.gidgetNotifyIcon.Text = "Gidget";
            this.gidgetNotifyIcon.Visible = true;
            // 
            // GidgetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(416, 40);
            this.Controls.Add(this.messageLbl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "GidgetForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Gidget";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
