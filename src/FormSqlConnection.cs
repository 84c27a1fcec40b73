/*
 * Builds an OLE DB connection string for SQL Server from the dialog and keeps the server and
 * startup choice between runs. The constructor fills the server list from a network listing, then
 * restores the saved values from cfgFile, ignoring failures in either step. The database list is
 * fetched from the chosen server each time it drops down. AllowSelectDatabase is read once by
 * OnLoad to show or hide the database fields, and again by ConnectionString on each read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace myOleDbExpress
{
	/// <summary>
	/// Asks for a SQL Server connection: the server (listed from the network), Windows or SQL Server
	/// authentication, a database while AllowSelectDatabase is true, and whether to connect at
	/// startup. OK writes the server and the startup choice to cfgFile, which FormMain reads.
	/// </summary>
	public class FormSqlConnection : Form
	{
		/// <summary>XML file: root ae with the nodes server and autoconnect.</summary>
		public static string cfgFile = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "myOleDbExpress"), "SqlConnection.xml");

		private Label labelServer;
		private ComboBox comboBoxServer;
		private RadioButton rbWindows;
		private RadioButton rbSql;
		private Label labelUser;
		private TextBox textBoxUser;
		private Label labelPwd;
		private TextBox textBoxPwd;
		private Label labelDatabase;
		private ComboBox comboBoxDatabase;
		private CheckBox checkBoxAutoConnect;
		private Button butOK;
		private Button butCancel;

		public FormSqlConnection()
		{
			InitializeComponent();
			// True by default, so the database fields are shown unless it is set to false before
			// the form loads.
			AllowSelectDatabase = true;
			try
			{
				foreach (DataRow dr in StaticFunctions.GetSQLServersNames().Rows)
				{
					string name = dr["ServerName"].ToString();
					// A named instance is joined as server\instance; for example, SRV and
					// SQLEXPRESS give SRV\SQLEXPRESS. A null or empty InstanceName leaves the bare
					// server name.
					if (!dr.IsNull("InstanceName") && dr["InstanceName"].ToString().Length > 0)
						name += "\\" + dr["InstanceName"];
					comboBoxServer.Items.Add(name);
				}
			}
			catch
			{
			}
			// The last server and startup choice are offered again.
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(cfgFile);
				// A missing file or node throws and is swallowed, leaving whatever was set before
				// the failure.
				comboBoxServer.Text = doc.SelectSingleNode("ae/server").InnerText;
				checkBoxAutoConnect.Checked = doc.SelectSingleNode("ae/autoconnect").InnerText.ToLower() == "true";
			}
			catch
			{
			}
			// Falls back to the first listed server only when nothing was restored.
			if (comboBoxServer.Text.Length == 0 && comboBoxServer.Items.Count > 0)
				comboBoxServer.SelectedIndex = 0;
		}

		public bool AllowSelectDatabase { get; set; }

		/// <summary>Provider, server and authentication, ending in ";".</summary>
		private string ServerConnectionString
		{
			get
			{
				// Values go in as typed. For example, server SRV with SQL login sa and password x
				// gives "Provider=SQLOLEDB.1;Data Source=SRV;User ID=sa;Password=x;", and the
				// trailing ";" lets ConnectionString append more.
				string connStr = "Provider=SQLOLEDB.1;Data Source=" + comboBoxServer.Text + ";";
				if (rbWindows.Checked)
					connStr += "Integrated Security=SSPI;";
				else
					connStr += "User ID=" + textBoxUser.Text + ";Password=" + textBoxPwd.Text + ";";
				return connStr;
			}
		}

		public string ConnectionString
		{
			get
			{
				string connStr = ServerConnectionString;
				// An empty database name leaves Initial Catalog out.
				if (AllowSelectDatabase && comboBoxDatabase.Text.Length > 0)
					connStr += "Initial Catalog=" + comboBoxDatabase.Text + ";";
				return connStr;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Runs once on load, so later changes to AllowSelectDatabase do not show or hide the
			// fields.
			labelDatabase.Visible = comboBoxDatabase.Visible = AllowSelectDatabase;
			base.OnLoad(e);
		}

		private void rbAuth_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this handler; the user and password boxes are enabled only
			// under SQL Server authentication.
			textBoxUser.Enabled = textBoxPwd.Enabled = rbSql.Checked;
		}

		/// <summary>Lists the databases of the chosen server; a failed connection leaves the list empty.</summary>
		private void comboBoxDatabase_DropDown(object sender, EventArgs e)
		{
			// Cleared first so each drop-down lists only the current server's databases. The
			// connection is built without Initial Catalog.
			comboBoxDatabase.Items.Clear();
			try
			{
				using (OleDbConnection conn = new OleDbConnection(ServerConnectionString))
				using (OleDbCommand cmd = new OleDbCommand("SELECT name FROM master.dbo.sysdatabases ORDER BY name", conn))
				{
					conn.Open();
					using (OleDbDataReader rd = cmd.ExecuteReader())
					{
						while (rd.Read())
							comboBoxDatabase.Items.Add(rd["name"].ToString());
					}
				}
			}
			catch
			{
			}
		}

		private void butOK_Click(object sender, EventArgs e)
		{
			try
			{
				// Creates the settings folder when it is missing; an existing folder is left as it
				// is.
				Directory.CreateDirectory(Path.GetDirectoryName(cfgFile));
				XmlDocument doc = new XmlDocument();
				XmlElement root = doc.CreateElement("ae");
				doc.AppendChild(root);
				root.AppendChild(doc.CreateElement("server")).InnerText = comboBoxServer.Text;
				root.AppendChild(doc.CreateElement("autoconnect")).InnerText = checkBoxAutoConnect.Checked ? "true" : "false";
				doc.Save(cfgFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Set after the save attempt, even when the save failed and showed its error, so the
			// dialog always closes with OK. butOK has no DialogResult of its own.
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.labelServer = new System.Windows.Forms.Label();
			this.comboBoxServer = new System.Windows.Forms.ComboBox();
			this.rbWindows = new System.Windows.Forms.RadioButton();
			this.rbSql = new System.Windows.Forms.RadioButton();
			this.labelUser = new System.Windows.Forms.Label();
			this.textBoxUser = new System.Windows.Forms.TextBox();
			this.labelPwd = new System.Windows.Forms.Label();
			this.textBoxPwd = new System.Windows.Forms.TextBox();
			this.labelDatabase = new System.Windows.Forms.Label();
			this.comboBoxDatabase = new System.Windows.Forms.ComboBox();
			this.checkBoxAutoConnect = new System.Windows.Forms.CheckBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelServer
			// 
			this.labelServer.Location = new System.Drawing.Point(12, 15);
			this.labelServer.Name = "labelServer";
			this.labelServer.Size = new System.Drawing.Size(90, 20);
			this.labelServer.Text = "Server:";
			// 
			// comboBoxServer
			// 
			this.comboBoxServer.Location = new System.Drawing.Point(108, 12);
			this.comboBoxServer.Name = "comboBoxServer";
			this.comboBoxServer.Size = new System.Drawing.Size(220, 21);
			this.comboBoxServer.TabIndex = 0;
			// 
			// rbWindows
			// 
			this.rbWindows.Checked = true;
			this.rbWindows.Location = new System.Drawing.Point(12, 44);
			this.rbWindows.Name = "rbWindows";
			this.rbWindows.Size = new System.Drawing.Size(316, 20);
			this.rbWindows.TabIndex = 1;
			this.rbWindows.Text = "Windows authentication";
			this.rbWindows.CheckedChanged += new System.EventHandler(this.rbAuth_CheckedChanged);
			// 
			// rbSql
			// 
			this.rbSql.Location = new System.Drawing.Point(12, 68);
			this.rbSql.Name = "rbSql";
			this.rbSql.Size = new System.Drawing.Size(316, 20);
			this.rbSql.TabIndex = 2;
			this.rbSql.Text = "SQL Server authentication";
			this.rbSql.CheckedChanged += new System.EventHandler(this.rbAuth_CheckedChanged);
			// 
			// labelUser
			// 
			this.labelUser.Location = new System.Drawing.Point(30, 97);
			this.labelUser.Name = "labelUser";
			this.labelUser.Size = new System.Drawing.Size(72, 20);
			this.labelUser.Text = "User:";
			// 
			// textBoxUser
			// 
			this.textBoxUser.Enabled = false;
			this.textBoxUser.Location = new System.Drawing.Point(108, 94);
			this.textBoxUser.Name = "textBoxUser";
			this.textBoxUser.Size = new System.Drawing.Size(220, 20);
			this.textBoxUser.TabIndex = 3;
			// 
			// labelPwd
			// 
			this.labelPwd.Location = new System.Drawing.Point(30, 123);
			this.labelPwd.Name = "labelPwd";
			this.labelPwd.Size = new System.Drawing.Size(72, 20);
			this.labelPwd.Text = "Password:";
			// 
			// textBoxPwd
			// 
			this.textBoxPwd.Enabled = false;
			this.textBoxPwd.Location = new System.Drawing.Point(108, 120);
			this.textBoxPwd.Name = "textBoxPwd";
			this.textBoxPwd.PasswordChar = '*';
			this.textBoxPwd.Size = new System.Drawing.Size(220, 20);
			this.textBoxPwd.TabIndex = 4;
			// 
			// labelDatabase
			// 
			this.labelDatabase.Location = new System.Drawing.Point(12, 155);
			this.labelDatabase.Name = "labelDatabase";
			this.labelDatabase.Size = new System.Drawing.Size(90, 20);
			this.labelDatabase.Text = "Database:";
			// 
			// comboBoxDatabase
			// 
			this.comboBoxDatabase.Location = new System.Drawing.Point(108, 152);
			this.comboBoxDatabase.Name = "comboBoxDatabase";
			this.comboBoxDatabase.Size = new System.Drawing.Size(220, 21);
			this.comboBoxDatabase.TabIndex = 5;
			this.comboBoxDatabase.DropDown += new System.EventHandler(this.comboBoxDatabase_DropDown);
			// 
			// checkBoxAutoConnect
			// 
			this.checkBoxAutoConnect.Location = new System.Drawing.Point(12, 184);
			this.checkBoxAutoConnect.Name = "checkBoxAutoConnect";
			this.checkBoxAutoConnect.Size = new System.Drawing.Size(316, 20);
			this.checkBoxAutoConnect.TabIndex = 6;
			this.checkBoxAutoConnect.Text = "Connect at startup (Manage SQL server databases)";
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(172, 216);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 23);
			this.butOK.TabIndex = 7;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(253, 216);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(75, 23);
			this.butCancel.TabIndex = 8;
			this.butCancel.Text = "Cancel";
			// 
			// FormSqlConnection
			// 
			this.AcceptButton = this.butOK;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(340, 251);
			this.Controls.Add(this.labelServer);
			this.Controls.Add(this.comboBoxServer);
			this.Controls.Add(this.rbWindows);
			this.Controls.Add(this.rbSql);
			this.Controls.Add(this.labelUser);
			this.Controls.Add(this.textBoxUser);
			this.Controls.Add(this.labelPwd);
			this.Controls.Add(this.textBoxPwd);
			this.Controls.Add(this.labelDatabase);
			this.Controls.Add(this.comboBoxDatabase);
			this.Controls.Add(this.checkBoxAutoConnect);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSqlConnection";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect to SQL server";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
