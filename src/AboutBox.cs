/*
 * Shows the running assembly's product name and version in a fixed dialog centred on its parent,
 * which the OK button or Enter closes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace myOleDbExpress
{
	/// <summary>
	/// About dialog: product name and version are read from the assembly.
	/// </summary>
	public class AboutBox : Form
	{
		public PictureBox logoPictureBox;
		private Label labelProductName;
		private Label labelVersion;
		private Button okButton;

		public AboutBox()
		{
			InitializeComponent();
			Assembly asm = Assembly.GetExecutingAssembly();
			// When the assembly carries no AssemblyProduct attribute, its simple name is used as
			// the product name for the title and the label.
			AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyProductAttribute));
			string productName = product != null ? product.Product : asm.GetName().Name;
			Text = "About " + productName;
			labelProductName.Text = productName;
			labelVersion.Text = "Version " + asm.GetName().Version.ToString();
		}

		private void InitializeComponent()
		{
			this.logoPictureBox = new System.Windows.Forms.PictureBox();
			this.labelProductName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// logoPictureBox
			// 
			this.logoPictureBox.Location = new System.Drawing.Point(12, 12);
			this.logoPictureBox.Name = "logoPictureBox";
			this.logoPictureBox.Size = new System.Drawing.Size(64, 64);
			this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// labelProductName
			// 
			this.labelProductName.Location = new System.Drawing.Point(90, 16);
			this.labelProductName.Name = "labelProductName";
			this.labelProductName.Size = new System.Drawing.Size(220, 20);
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(90, 44);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(220, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(235, 88);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.Text = "OK";
			// 
			// AboutBox
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(322, 123);
			this.Controls.Add(this.logoPictureBox);
			this.Controls.Add(this.labelProductName);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
