// Stand-in for the OLE DB schema rowsets (GetOleDbSchemaTable): computed from the SQLite database's catalogue,
// with the column names and types of the OLE DB rowsets that the program reads.
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public static class OleDbSchemaGuid
	{
		/// <summary>
		/// Only eight of the real class's fields are defined; others such as Indexes and Views are
		/// missing, and Build has no case for them.
		/// </summary>
		public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Primary_Keys = new Guid("c8b522c5-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Foreign_Keys = new Guid("c8b522c4-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Provider_Types = new Guid("c8b5222c-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Procedures = new Guid("c8b52224-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Procedure_Parameters = new Guid("c8b522b8-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid SchemaGuids = new Guid("f3264c9b-1860-4dfe-b71b-2961b2ea91bd");
	}

	internal static class OleDbSchema
	{
		// TYPE_NAME, DATA_TYPE, COLUMN_SIZE, CREATE_PARAMS, IS_FIXEDLENGTH, IS_LONG, BEST_MATCH
		private static readonly object[][] jetTypes = {
			new object[] { "Short", 2, 5L, null, true, false, true },
			new object[] { "Long", 3, 10L, null, true, false, true },
			new object[] { "Counter", 3, 10L, null, true, false, false },
			new object[] { "Single", 4, 7L, null, true, false, true },
			new object[] { "Double", 5, 15L, null, true, false, true },
			new object[] { "Currency", 6, 19L, null, true, false, true },
			new object[] { "DateTime", 7, 8L, null, true, false, true },
			new object[] { "Bit", 11, 2L, null, true, false, true },
			new object[] { "Byte", 17, 3L, null, true, false, true },
			new object[] { "GUID", 72, 16L, null, true, false, true },
			new object[] { "Decimal", 131, 28L, "precision,scale", true, false, true },
			new object[] { "VarBinary", 128, 510L, "max length", false, false, true },
			new object[] { "LongBinary", 128, 1073741823L, null, false, true, true },
			new object[] { "Text", 130, 255L, "max length", false, false, true },
			new object[] { "Memo", 130, 536870910L, null, false, true, true },
		};
		private static readonly object[][] sqlServerTypes = {
			new object[] { "smallint", 2, 5L, null, true, false, true },
			new object[] { "int", 3, 10L, null, true, false, true },
			new object[] { "bigint", 20, 19L, null, true, false, true },
			new object[] { "tinyint", 17, 3L, null, true, false, true },
			new object[] { "real", 4, 7L, null, true, false, true },
			new object[] { "float", 5, 15L, null, true, false, true },
			new object[] { "money", 6, 19L, null, true, false, true },
			new object[] { "decimal", 131, 38L, "precision,scale", true, false, true },
			new object[] { "numeric", 131, 38L, "precision,scale", true, false, false },
			new object[] { "datetime", 135, 23L, null, true, false, true },
			new object[] { "bit", 11, 1L, null, true, false, true },
			new object[] { "uniqueidentifier", 72, 16L, null, true, false, true },
			new object[] { "char", 129, 8000L, "length", true, false, true },
			new object[] { "varchar", 129, 8000L, "max length", false, false, true },
			new object[] { "text", 129, 2147483647L, null, false, true, true },
			new object[] { "nchar", 130, 4000L, "length", true, false, true },
			new object[] { "nvarchar", 130, 4000L, "max length", false, false, true },
			new object[] { "ntext", 130, 1073741823L, null, false, true, true },
			new object[] { "binary", 128, 8000L, "length", true, false, true },
			new object[] { "varbinary", 128, 8000L, "max length", false, false, true },
			new object[] { "image", 128, 2147483647L, null, false, true, true },
		};
		private static readonly Guid[] supported = {
			OleDbSchemaGuid.Tables, OleDbSchemaGuid.Columns, OleDbSchemaGuid.Primary_Keys, OleDbSchemaGuid.Foreign_Keys,
			OleDbSchemaGuid.Provider_Types, OleDbSchemaGuid.Procedures, OleDbSchemaGuid.Procedure_Parameters, OleDbSchemaGuid.SchemaGuids
		};

		private static DataTable NewTable(string name, string columns)
		{
			DataTable t = new DataTable(name);
			foreach (string c in columns.Split(','))
			{
				string[] nt = c.Trim().Split(' ');
				t.Columns.Add(nt[0], nt.Length > 1 ? Type.GetType("System." + nt[1]) : typeof(string));
			}
			return t;
		}

		private static List<object[]> Query(SqliteConnection c, string sql, params object[] args)
		{
			List<object[]> rows = new List<object[]>();
			using (SqliteCommand cmd = new SqliteCommand(sql, c))
			{
				foreach (object a in args) cmd.Parameters.Add(new SqliteParameter { Value = a });
				using (SqliteDataReader r = cmd.ExecuteReader())
					while (r.Read())
					{
						object[] row = new object[r.FieldCount];
						r.GetValues(row);
						rows.Add(row);
					}
			}
			return rows;
		}

		/// <summary>Tables and views: [name, "TABLE" or "VIEW"].</summary>
		private static List<object[]> Objects(SqliteConnection c)
		{
			return Query(c, "SELECT name, upper(type) FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' ORDER BY name");
		}

		/// <summary>The provider type that a declared column type maps back to.</summary>
		private static object[] TypeRow(object[][] types, string declared)
		{
			string name = Text.RegularExpressions.Regex.Replace(declared, @"[\s(].*$", "");
			Type clr = OleDbDataReader.ClrType(declared) ?? typeof(string);
			return types.FirstOrDefault(t => string.Equals((string)t[0], name, StringComparison.OrdinalIgnoreCase))
				?? types.FirstOrDefault(t => OleDbDataReader.ClrType((string)t[0]) == clr && (bool)t[6] && !(bool)t[5])
				?? types.First(t => OleDbDataReader.ClrType((string)t[0]) == clr);
		}

		/// <summary>
		/// No restrictions reach this method, so each rowset lists every table and column, where
		/// the real provider filters rows by the restrictions the caller passes.
		/// </summary>
		internal static DataTable Build(SqliteConnection c, Guid schema, string providerKind)
		{
			object[][] types = providerKind == "Jet" ? jetTypes : sqlServerTypes;
			DataTable t;
			if (schema == OleDbSchemaGuid.Tables)
			{
				// The real Tables rowset also has TABLE_GUID, TABLE_PROPID, DATE_CREATED and
				// DATE_MODIFIED; here DESCRIPTION is left null.
				t = NewTable("Tables", "TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE, DESCRIPTION");
				foreach (object[] o in Objects(c))
					t.Rows.Add(null, null, o[0], o[1]);
			}
			else if (schema == OleDbSchemaGuid.Columns)
			{
				// The real Columns rowset has more columns, such as COLUMN_GUID, COLUMN_PROPID and
				// CHARACTER_OCTET_LENGTH.
				t = NewTable("Columns", "TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION Int64, COLUMN_HASDEFAULT Boolean, COLUMN_DEFAULT, COLUMN_FLAGS Int64, IS_NULLABLE Boolean, DATA_TYPE Int32, CHARACTER_MAXIMUM_LENGTH Int64, NUMERIC_PRECISION Int32, NUMERIC_SCALE Int16, DESCRIPTION");
				foreach (object[] o in Objects(c))
				{
					foreach (object[] col in Query(c, "SELECT cid, name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(?)", o[0]))
					{
						string declared = col[2].ToString();
						object[] pt = TypeRow(types, declared);
						bool nullable = Convert.ToInt64(col[3]) == 0 && Convert.ToInt64(col[5]) == 0;
						long flags = ((bool)pt[4] ? 0x10L : 0) | ((bool)pt[5] ? 0x80L : 0) | (nullable ? 0x60L : 0);
						string[] size = Text.RegularExpressions.Regex.Match(declared, @"\((.*)\)").Groups[1].Value.Split(',');
						object length = null, precision = null, scale = null;
						Type clr = OleDbDataReader.ClrType((string)pt[0]);
						if ((string)pt[3] == "precision,scale")
						{
							precision = size[0] != "" ? int.Parse(size[0]) : 18;
							scale = size.Length > 1 ? short.Parse(size[1]) : (short)0;
						}
						else if (clr == typeof(string) || clr == typeof(byte[]))
							length = size[0] != "" && pt[3] != null ? long.Parse(size[0]) : pt[2];
						t.Rows.Add(null, null, o[0], col[1], Convert.ToInt64(col[0]) + 1, !(col[4] is DBNull), col[4], flags, nullable, pt[1], length, precision, scale);
					}
				}
			}
			else if (schema == OleDbSchemaGuid.Primary_Keys)
			{
				// PK_NAME is built from "PK_" and the table name rather than read from the
				// database as the real provider does, and FK_NAME below is built the same way.
				t = NewTable("Primary_Keys", "TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, ORDINAL Int32, PK_NAME");
				foreach (object[] o in Objects(c).Where(o => (string)o[1] == "TABLE"))
					foreach (object[] col in Query(c, "SELECT name, pk FROM pragma_table_info(?) WHERE pk > 0 ORDER BY pk", o[0]))
						t.Rows.Add(null, null, o[0], col[0], Convert.ToInt32(col[1]), "PK_" + o[0]);
			}
			else if (schema == OleDbSchemaGuid.Foreign_Keys)
			{
				t = NewTable("Foreign_Keys", "PK_TABLE_CATALOG, PK_TABLE_SCHEMA, PK_TABLE_NAME, PK_COLUMN_NAME, FK_TABLE_CATALOG, FK_TABLE_SCHEMA, FK_TABLE_NAME, FK_COLUMN_NAME, ORDINAL Int32, UPDATE_RULE, DELETE_RULE, PK_NAME, FK_NAME");
				foreach (object[] o in Objects(c).Where(o => (string)o[1] == "TABLE"))
					foreach (object[] fk in Query(c, "SELECT id, seq, \"table\", \"from\", \"to\", on_update, on_delete FROM pragma_foreign_key_list(?) ORDER BY id, seq", o[0]))
					{
						// A reference without column names points at the parent's primary key.
						object pkColumn = fk[4] is DBNull
							? Query(c, "SELECT name FROM pragma_table_info(?) WHERE pk = ?", fk[2], Convert.ToInt64(fk[1]) + 1).Select(r => r[0]).FirstOrDefault()
							: fk[4];
						t.Rows.Add(null, null, fk[2], pkColumn, null, null, o[0], fk[3], Convert.ToInt32(fk[1]) + 1, fk[5], fk[6], "PK_" + fk[2], "FK_" + o[0] + "_" + fk[0]);
					}
			}
			else if (schema == OleDbSchemaGuid.Provider_Types)
			{
				t = NewTable("Provider_Types", "TYPE_NAME, DATA_TYPE Int32, COLUMN_SIZE Int64, CREATE_PARAMS, IS_FIXEDLENGTH Boolean, IS_LONG Boolean, BEST_MATCH Boolean, IS_NULLABLE Boolean, AUTO_UNIQUE_VALUE Boolean");
				foreach (object[] pt in types)
					t.Rows.Add(pt.Concat(new object[] { true, (string)pt[0] == "Counter" }).ToArray());
			}
			else if (schema == OleDbSchemaGuid.Procedures)
				t = NewTable("Procedures", "PROCEDURE_CATALOG, PROCEDURE_SCHEMA, PROCEDURE_NAME, PROCEDURE_TYPE Int16, PROCEDURE_DEFINITION, DESCRIPTION");
			else if (schema == OleDbSchemaGuid.Procedure_Parameters)
				t = NewTable("Procedure_Parameters", "PROCEDURE_CATALOG, PROCEDURE_SCHEMA, PROCEDURE_NAME, PARAMETER_NAME, ORDINAL_POSITION Int32, PARAMETER_TYPE Int32, IS_NULLABLE Boolean, DATA_TYPE Int32, CHARACTER_MAXIMUM_LENGTH Int64, NUMERIC_PRECISION Int32, NUMERIC_SCALE Int16, TYPE_NAME");
			else if (schema == OleDbSchemaGuid.SchemaGuids)
			{
				// RestrictionNumber is 0 for every GUID, where the real rowset gives how many
				// restrictions each schema accepts.
				t = NewTable("SchemaGuids", "Schema Guid, RestrictionNumber Int32");
				foreach (Guid g in supported)
					t.Rows.Add(g, 0);
			}
			else
				throw new OleDbException("The schema " + schema + " is not supported.");
			return t;
		}
	}
}
