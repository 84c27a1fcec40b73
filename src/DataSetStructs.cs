/*
 * Holds two typed tables in one DataSet. ColumnDef rows describe a column by name, type,
 * nullability and size. ProcedureParam rows describe a parameter by name, type, nullability,
 * output flag and value. Each table overrides GetRowType and NewRowFromBuilder, so NewRow returns
 * that table's own row class, whose properties read and write the columns by name. The Add methods
 * fill such a row from their arguments and append it to the table.
 */
using System;
using System.Data;

namespace myOleDbExpress
{
	/// <summary>
	/// Typed DataSet of the table definition dialog (ColumnDef) and the procedure parameter
	/// dialog (ProcedureParam).
	/// </summary>
	[System.ComponentModel.DesignerCategory("code")]
	public class DataSetStructs : DataSet
	{
		private ColumnDefDataTable tableColumnDef;
		private ProcedureParamDataTable tableProcedureParam;

		public DataSetStructs()
		{
			DataSetName = "DataSetTableDef";
			Tables.Add(tableColumnDef = new ColumnDefDataTable());
			Tables.Add(tableProcedureParam = new ProcedureParamDataTable());
		}

		public ColumnDefDataTable ColumnDef { get { return tableColumnDef; } }
		public ProcedureParamDataTable ProcedureParam { get { return tableProcedureParam; } }

		public class ColumnDefDataTable : DataTable
		{
			public ColumnDefDataTable()
			{
				TableName = "ColumnDef";
				Columns.Add("ColumnName", typeof(string));
				Columns.Add("DataType", typeof(string));
				// New ColumnDef rows start as nullable. ProcedureParam's Nullable has no default,
				// so its new rows hold DBNull there.
				Columns.Add("Nullable", typeof(bool)).DefaultValue = true;
				Columns.Add("Size", typeof(string));
			}

			public ColumnDefRow AddColumnDefRow(string columnName, string dataType, bool nullable, string size)
			{
				ColumnDefRow row = (ColumnDefRow)NewRow();
				// ItemArray assigns by column position, so the array's order must match the
				// Columns.Add order in the constructor: name, type, nullable, size.
				row.ItemArray = new object[] { columnName, dataType, nullable, size };
				Rows.Add(row);
				return row;
			}

			/// <summary>
			/// Both overrides are needed: NewRow builds rows through NewRowFromBuilder, and the
			/// cast in AddColumnDefRow would throw if a plain DataRow came back.
			/// </summary>
			protected override Type GetRowType() { return typeof(ColumnDefRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ColumnDefRow(builder); }
		}

		public class ColumnDefRow : DataRow
		{
			internal ColumnDefRow(DataRowBuilder builder) : base(builder) { }

			public string ColumnName { get { return (string)this["ColumnName"]; } set { this["ColumnName"] = value; } }
			public string DataType { get { return (string)this["DataType"]; } set { this["DataType"] = value; } }
			public bool Nullable { get { return (bool)this["Nullable"]; } set { this["Nullable"] = value; } }
			/// <summary>
			/// Only Size maps DBNull to an empty string; the other getters cast directly and throw
			/// InvalidCastException on DBNull.
			/// </summary>
			public string Size { get { return IsSizeNull() ? "" : (string)this["Size"]; } set { this["Size"] = value; } }
			public bool IsSizeNull() { return IsNull("Size"); }
			public void SetSizeNull() { this["Size"] = DBNull.Value; }
		}

		public class ProcedureParamDataTable : DataTable
		{
			public ProcedureParamDataTable()
			{
				TableName = "ProcedureParam";
				Columns.Add("ParamName", typeof(string));
				Columns.Add("DataType", typeof(string));
				Columns.Add("Nullable", typeof(bool));
				Columns.Add("Output", typeof(bool));
				Columns.Add("Value", typeof(string));
			}

			public ProcedureParamRow AddProcedureParamRow(string paramName, string dataType, bool nullable, bool output, string value)
			{
				ProcedureParamRow row = (ProcedureParamRow)NewRow();
				row.ItemArray = new object[] { paramName, dataType, nullable, output, value };
				Rows.Add(row);
				return row;
			}

			protected override Type GetRowType() { return typeof(ProcedureParamRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProcedureParamRow(builder); }
		}

		public class ProcedureParamRow : DataRow
		{
			internal ProcedureParamRow(DataRowBuilder builder) : base(builder) { }

			public string ParamName { get { return (string)this["ParamName"]; } set { this["ParamName"] = value; } }
			public string DataType { get { return (string)this["DataType"]; } set { this["DataType"] = value; } }
			public bool Nullable { get { return (bool)this["Nullable"]; } set { this["Nullable"] = value; } }
			public bool Output { get { return (bool)this["Output"]; } set { this["Output"] = value; } }
			/// <summary>
			/// Reading a DBNull Value throws InvalidCastException; IsValueNull tells beforehand.
			/// </summary>
			public string Value { get { return (string)this["Value"]; } set { this["Value"] = value; } }
			public bool IsValueNull() { return IsNull("Value"); }
			public void SetValueNull() { this["Value"] = DBNull.Value; }
		}
	}
}
