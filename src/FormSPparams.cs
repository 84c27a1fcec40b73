/*
 * Modal dialog for stored-procedure parameters, backed by a grid bound to the ProcedureParam table
 * of a DataSetStructs instance. Table exposes that same table, so rows can be filled before the
 * dialog is shown and values read after it closes. Only the Value column can be edited, and rows
 * cannot be added or deleted. Nullable is hidden, and the OK and Cancel buttons set the
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;

namespace myOleDbExpress
{
	public class FormSPparams : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button butOK;
        private DataSetStructs dataSetTableDef;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataTypeColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn nullableColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn outputColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueColumn;

		public FormSPparams()
		{
			InitializeComponent();
            Icon = Properties.Resources.Procedure;
		}

        /// <summary>
        /// Returns the live table the grid is bound to, not a copy, so any Value edits made in the
        /// grid are found here.
        /// </summary>
        public DataSetStructs.ProcedureParamDataTable Table
        {
            get { return dataSetTableDef.ProcedureParam; }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataSetTableDef = new myOleDbExpress.DataSetStructs();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.paramNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nullableColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.outputColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetTableDef)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.paramNameColumn,
            this.dataTypeColumn,
            this.nullableColumn,
            this.outputColumn,
            this.valueColumn});
            this.dataGridView1.DataMember = "ProcedureParam";
            this.dataGridView1.DataSource = this.dataSetTableDef;
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(461, 225);
            this.dataGridView1.TabIndex = 0;
            // 
            // dataSetTableDef
            // 
            this.dataSetTableDef.DataSetName = "DataSetTableDef";
            this.dataSetTableDef.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // butOK
            // 
            this.butOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOK.Location = new System.Drawing.Point(317, 243);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 1;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(398, 243);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "Cancel";
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // paramNameColumn
            // 
            this.paramNameColumn.DataPropertyName = "ParamName";
            this.paramNameColumn.HeaderText = "ParamName";
            this.paramNameColumn.Name = "paramNameColumn";
            this.paramNameColumn.ReadOnly = true;
            // 
            // dataTypeColumn
            // 
            this.dataTypeColumn.DataPropertyName = "DataType";
            this.dataTypeColumn.HeaderText = "DataType";
            this.dataTypeColumn.Name = "dataTypeColumn";
            this.dataTypeColumn.ReadOnly = true;
            // 
            // nullableColumn
            // 
            this.nullableColumn.DataPropertyName = "Nullable";
            this.nullableColumn.FillWeight = 40F;
            this.nullableColumn.HeaderText = "Nullable";
            this.nullableColumn.Name = "nullableColumn";
            this.nullableColumn.ReadOnly = true;
            this.nullableColumn.Visible = false;
            // 
            // outputColumn
            // 
            this.outputColumn.DataPropertyName = "Output";
            this.outputColumn.FillWeight = 40F;
            this.outputColumn.HeaderText = "Output";
            this.outputColumn.Name = "outputColumn";
            this.outputColumn.ReadOnly = true;
            // 
            // valueColumn
            // 
            this.valueColumn.DataPropertyName = "Value";
            this.valueColumn.HeaderText = "Value";
            this.valueColumn.Name = "valueColumn";
            // 
            // FormSPparams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(485, 278);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.dataGridView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSPparams";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exec SP";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetTableDef)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
