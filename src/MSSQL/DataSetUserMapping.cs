/*
 * Defines a DataSet of two tables whose rows are created as DatabaseRow and RoleRow, so column
 * values can be read and set through typed properties. The Add methods fill a new row's values in
 * column order and add it to its table.
 */
using System;
using System.Data;

namespace myOleDbExpress.MSSQL
{
    /// <summary>
    /// Typed DataSet of a login's mapping: table Database (dbName, access) and table Role (dbName,
    /// roleName, assigned).
    /// </summary>
    public class DataSetUserMapping : DataSet
    {
        private DatabaseDataTable tableDatabase;
        private RoleDataTable tableRole;

        public DataSetUserMapping()
        {
            DataSetName = "DataSetUserMapping";
            tableDatabase = new DatabaseDataTable();
            tableRole = new RoleDataTable();
            Tables.Add(tableDatabase);
            Tables.Add(tableRole);
        }

        public DatabaseDataTable Database
        {
            get { return tableDatabase; }
        }

        public RoleDataTable Role
        {
            get { return tableRole; }
        }

        public class DatabaseDataTable : DataTable
        {
            public DatabaseDataTable() : base("Database")
            {
                // Columns.Add returns the new column, so dbName is added and made the key in one
                // step; adding a second row with the same dbName throws ConstraintException.
                PrimaryKey = new DataColumn[] { Columns.Add("dbName", typeof(string)) };
                Columns.Add("access", typeof(bool));
            }

            public DatabaseRow AddDatabaseRow(string dbName, bool access)
            {
                DatabaseRow row = (DatabaseRow)NewRow();
                // The values must follow the column order: dbName, then access.
                row.ItemArray = new object[] { dbName, access };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// This override and NewRowFromBuilder make NewRow create a DatabaseRow, which the cast
            /// in AddDatabaseRow needs.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(DatabaseRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatabaseRow(builder);
            }
        }

        public class DatabaseRow : DataRow
        {
            internal DatabaseRow(DataRowBuilder rb) : base(rb)
            {
            }

            public string dbName
            {
                // The cast throws InvalidCastException when the value is DBNull.
                get { return (string)this["dbName"]; }
                set { this["dbName"] = value; }
            }

            public bool access
            {
                get { return (bool)this["access"]; }
                set { this["access"] = value; }
            }
        }

        public class RoleDataTable : DataTable
        {
            public RoleDataTable() : base("Role")
            {
                // Role has no key, so the same dbName and roleName pair can be added more than
                // once; a Role row matches a Database row only by an equal dbName value.
                Columns.Add("dbName", typeof(string));
                Columns.Add("roleName", typeof(string));
                Columns.Add("assigned", typeof(bool));
            }

            public RoleRow AddRoleRow(string dbName, string roleName, bool assigned)
            {
                RoleRow row = (RoleRow)NewRow();
                row.ItemArray = new object[] { dbName, roleName, assigned };
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(RoleRow);
            }

            /// <summary>
            /// Makes NewRow return a RoleRow, so the cast in AddRoleRow holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RoleRow(builder);
            }
        }

        public class RoleRow : DataRow
        {
            internal RoleRow(DataRowBuilder rb) : base(rb)
            {
            }

            public string roleName
            {
                get { return (string)this["roleName"]; }
                set { this["roleName"] = value; }
            }

            public bool assigned
            {
                // The cast throws InvalidCastException when assigned is DBNull.
                get { return (bool)this["assigned"]; }
                set { this["assigned"] = value; }
            }
        }
    }
}
