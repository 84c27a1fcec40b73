/*
 * Lists visible SQL Server instances and builds a CREATE TABLE script for one table from an OLE DB
 * connection's schema. The script path reads the columns, primary keys and provider types for
 * every table, filters them by name, and has FormDatabase.SetTypeAndLength fill one column
 * definition per column. The connection is opened if needed and is not closed here.
 */
using myOleDbExpress.MSSQL.ServerInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.Sql;
using System.Linq;
using System.Text;

namespace myOleDbExpress
{
    public static class StaticFunctions
    {
        public static myOleDbExpress.MSSQL.ServerInfo.SQlServerNamesDataTable GetSQLServersNames()
        {
            myOleDbExpress.MSSQL.ServerInfo.SQlServerNamesDataTable ServersNames = new myOleDbExpress.MSSQL.ServerInfo.SQlServerNamesDataTable();

            var servers = SqlDataSourceEnumerator.Instance.GetDataSources();
            // Merge adds the enumerator's rows to the typed table, matching columns by name.
            ServersNames.Merge(servers);
            return ServersNames;
        }
        public static string GetSQLScript_Table(OleDbConnection conn,string TableName)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            // Empty restrictions return rows for every table, so the TABLE_NAME filter below
            // narrows them.
            DataTable dtColumns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[0]);
            DataTable dtPrimaryKeys = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[0]);

            DataSet dsTypes = new DataSet();
            dsTypes.Tables.Add(conn.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[0]));
            // Each column appends a scratch row to this table, which SetTypeAndLength fills with
            // type and size.
            DataSetStructs.ColumnDefDataTable columnDefs = new DataSetStructs().ColumnDef;
            StringBuilder sqls = new StringBuilder();


            sqls.Append("CREATE TABLE [" + TableName +"] (" + "\r\n" + "\t");
            // Quotes are doubled for the Select filter, so O'Brien becomes TABLE_NAME='O''Brien';
            // null matches as an empty name.
            string FilterTableName = (TableName ?? "").Replace("'", "''");
            List<DataRow> TableColumns = dtColumns.Select("TABLE_NAME='" + FilterTableName + "'", "ORDINAL_POSITION").ToList();
            // Key columns in key order; a single one is marked on its column, several make a table constraint.
            List<DataRow> TablePrimaryKey = dtPrimaryKeys.Select("TABLE_NAME='" + FilterTableName + "'", "ORDINAL").ToList();
            // Stays empty unless exactly one key column exists, so no column gets an inline key.
            string PrimaryKeyName = "";
            if (TablePrimaryKey.Count == 1)
            {
                PrimaryKeyName = TablePrimaryKey[0]["COLUMN_NAME"].ToString();
            }
            for (int i = 0; i < TableColumns.Count; i++)
            {

                // Each column gets the provider type that FormDatabase picks, its size, and NULL or NOT NULL.
                DataSetStructs.ColumnDefRow cdr = columnDefs.AddColumnDefRow("", "", true, null);
                FormDatabase.SetTypeAndLength(cdr, TableColumns[i], dsTypes);
                // Gives, for example, "[Id] int NOT NULL", with a comma and tab before every
                // column except the first.
                sqls.Append((i > 0 ? ",\r\n\t" : "") + "[" + TableColumns[i]["COLUMN_NAME"].ToString() + "] " + cdr.DataType +
                    (cdr.IsSizeNull() ? "" : "(" + cdr.Size + ")") + ((bool)TableColumns[i]["IS_NULLABLE"] ? " NULL" : " NOT NULL"));
                if (PrimaryKeyName == TableColumns[i]["COLUMN_NAME"].ToString())
                {
                    sqls.Append(" PRIMARY KEY ");
                }
            }
            if (TablePrimaryKey.Count > 1)
            {
                // Two keys A and B give ",PRIMARY KEY ([A], [B])" after the last column.
                sqls.Append(",\r\n\tPRIMARY KEY ([" + string.Join("], [", TablePrimaryKey.Select(r => r["COLUMN_NAME"].ToString())) + "])");
            }
            return sqls.Append("\r\n)").ToString();

        }
    }
}
