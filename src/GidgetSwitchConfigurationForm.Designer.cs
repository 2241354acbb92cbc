using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Gidget
{
    partial class GidgetSwitchConfigurationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox configurationListBox;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GidgetSwitchConfigurationForm));
            this.configurationListBox = new System.Windows.Forms.ListBox();
            this.switchBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // configurationListBox
            // 
            this.configurationListBox.FormattingEnabled = true;
            this.configurationListBox.Location = new System.Drawing.Point(12, 12);
            this.configurationListBox.Name = "configurationListBox";
            this.configurationListBox.Size = new System.Drawing.Size(223, 173);
            this.configurationListBox.TabIndex = 0;
            this.configurationListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ConfigurationListBox_MouseDoubleClick);
            // 
            // switchBtn
            // 
            this.switchBtn.Location = new System.Drawing.Point(79, 190);
            this.switchBtn.Name = "switchBtn";
            this.switchBtn.Size = new System.Drawing.Size(75, 23);
            this.switchBtn.TabIndex = 1;
            this.switchBtn.Text = "Switch";
            this.switchBtn.UseVisualStyleBackColor = true;
            this.switchBtn.Click += new System.EventHandler(this.SwitchBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(160, 190);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // GidgetSwitchConfigurationForm
            // 
            this.AcceptButton = this.switchBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(247, 225);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.switchBtn);
            this.Controls.Add(this.configurationListBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GidgetSwitchConfigurationForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Switch Configuration";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button switchBtn;
        private System.Windows.Forms.Button cancelBtn;
    }
}
