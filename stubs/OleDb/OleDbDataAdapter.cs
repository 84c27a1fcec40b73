// Stand-ins for System.Data.OleDb's data adapter and command builder, on System.Data.Common's base classes.
using System.Data.Common;

namespace System.Data.OleDb
{
	public sealed class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
			: this(new OleDbCommand(selectCommandText, selectConnection)) { }
	}

	/// <summary>
	/// Builds the update commands from the select's key columns; like the real one it throws for a table
	/// without a primary key (the base class finds no key column).
	/// </summary>
	public sealed class OleDbCommandBuilder : DbCommandBuilder
	{
		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			QuotePrefix = "[";
			QuoteSuffix = "]";
			DataAdapter = adapter;
		}

		public new OleDbCommand GetInsertCommand() { return (OleDbCommand)base.GetInsertCommand(); }
		public new OleDbCommand GetUpdateCommand() { return (OleDbCommand)base.GetUpdateCommand(); }
		public new OleDbCommand GetDeleteCommand() { return (OleDbCommand)base.GetDeleteCommand(); }

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
			((OleDbParameter)parameter).OleDbType = (OleDbType)(int)row[SchemaTableColumn.ProviderType];
		}
		protected override string GetParameterName(int parameterOrdinal) { return "p" + parameterOrdinal; }
		protected override string GetParameterName(string parameterName) { return parameterName; }
		protected override string GetParameterPlaceholder(int parameterOrdinal) { return "?"; }
		// The program sets the adapter's commands itself, so no RowUpdating hook is needed.
		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) { }
	}
}
