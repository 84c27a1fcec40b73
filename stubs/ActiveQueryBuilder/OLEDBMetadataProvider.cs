// Plain stand-in for the commercial visual query builder, which is not served here: the source of the tables
// and views that QueryBuilder lists, read from an OLE DB connection.
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace ActiveDatabaseSoftware.ActiveQueryBuilder {
    public class OLEDBMetadataProvider {
        public OleDbConnection Connection { get; set; }

        internal string DatabaseName {
            get { return Connection.Database.Length > 0 ? Connection.Database : Path.GetFileName(Connection.DataSource); }
        }

        /// <summary> The tables and views of the connection's Tables schema. </summary>
        internal List<MetadataObject> ReadObjects() {
            List<MetadataObject> objects = new List<MetadataObject>();
            DataTable dt = Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[0]);
            foreach(DataRow dr in dt.Rows) {
                string type = dr["TABLE_TYPE"].ToString();
                if(type == "TABLE" || type == "VIEW")
                    objects.Add(new MetadataObject(dr["TABLE_SCHEMA"].ToString(), dr["TABLE_NAME"].ToString(), type == "VIEW"));
            }
            return objects;
        }
    }

    internal class MetadataObject {
        public readonly string Schema;
        public readonly string Name;
        public readonly bool IsView;

        public MetadataObject(string schema, string name, bool isView) {
            Schema = schema;
            Name = name;
            IsView = isView;
        }
    }
}
