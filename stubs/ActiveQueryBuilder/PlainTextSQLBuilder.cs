// Plain stand-in for the commercial visual query builder, which is not served here: writes the query of a
// QueryBuilder out as text, keywords and object prefixes formatted as set, and tells when it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ActiveDatabaseSoftware.ActiveQueryBuilder {
    public enum KeywordFormat { AsIs, UpperCase }

    public enum ObjectPrefixSkipping { None, AllPossible }

    public class PlainTextSQLBuilder {
        private QueryBuilder queryBuilder;

        public KeywordFormat KeywordFormat { get; set; }
        public ObjectPrefixSkipping ObjectPrefixSkipping { get; set; }
        public string SQL { get; private set; }

        /// <summary> Raised with SQL written anew whenever the builder's query changes. </summary>
        public event EventHandler SQLUpdated;

        public PlainTextSQLBuilder() {
            SQL = "";
        }

        public QueryBuilder QueryBuilder {
            get { return queryBuilder; }
            set {
                if(queryBuilder != null) queryBuilder.SQLChanged -= queryBuilder_SQLChanged;
                queryBuilder = value;
                if(queryBuilder != null) queryBuilder.SQLChanged += queryBuilder_SQLChanged;
            }
        }

        private void queryBuilder_SQLChanged(object sender, EventArgs e) {
            // Each change is a (start, length, new text) in the builder's SQL, applied from the end backwards.
            string text = queryBuilder.SQL;
            List<Tuple<int, int, string>> changes = new List<Tuple<int, int, string>>();
            if(KeywordFormat == KeywordFormat.UpperCase) {
                foreach(SqlToken t in queryBuilder.Tokens.Where(queryBuilder.SyntaxProvider.IsKeyword))
                    changes.Add(Tuple.Create(t.Start, t.Text.Length, t.Text.ToUpperInvariant()));
            }
            if(ObjectPrefixSkipping == ObjectPrefixSkipping.AllPossible) {
                // A prefix can go where no other table or view has the same name.
                foreach(SourceRef s in queryBuilder.Sources) {
                    if(s.NameStart > s.Start && queryBuilder.Objects.Count(o => string.Equals(o.Name, s.Object.Name, StringComparison.OrdinalIgnoreCase)) == 1)
                        changes.Add(Tuple.Create(s.Start, s.NameStart - s.Start, ""));
                }
            }
            StringBuilder sb = new StringBuilder(text);
            foreach(var c in changes.OrderByDescending(c => c.Item1))
                sb.Remove(c.Item1, c.Item2).Insert(c.Item1, c.Item3);
            SQL = sb.ToString();
            if(SQLUpdated != null) SQLUpdated(this, EventArgs.Empty);
        }
    }
}
