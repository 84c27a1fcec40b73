// Plain stand-in for the commercial visual query builder, which is not served here: a tree of the database's
// tables and views; double-clicking one makes the query SELECT * FROM it, and SQL takes a SELECT over them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActiveDatabaseSoftware.ActiveQueryBuilder {
    public class QueryBuilder: Control {
        private static readonly string[] joinWords = { "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "JOIN" };
        private static readonly string[] clauseWords = { "WHERE", "GROUP", "HAVING", "ORDER", "UNION" };

        private TreeView tree = new TreeView();
        private Label labelQuery = new Label();
        private string sql = "";

        public GenericSyntaxProvider SyntaxProvider { get; set; }
        public VisualOptions VisualOptions { get; private set; }
        public MetadataStructureOptions MetadataStructureOptions { get; private set; }
        public OLEDBMetadataProvider MetadataProvider { get; set; }

        internal List<MetadataObject> Objects { get; private set; }
        /// <summary> The tokens of SQL, and the tables and views it selects from. </summary>
        internal List<SqlToken> Tokens { get; private set; }
        internal List<SourceRef> Sources { get; private set; }
        internal event EventHandler SQLChanged;

        public QueryBuilder() {
            SyntaxProvider = new GenericSyntaxProvider();
            VisualOptions = new VisualOptions();
            MetadataStructureOptions = new MetadataStructureOptions();
            Objects = new List<MetadataObject>();
            Tokens = new List<SqlToken>();
            Sources = new List<SourceRef>();

            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.NodeMouseDoubleClick += (s, e) => Pick(e.Node);
            tree.KeyDown += (s, e) => { if(e.KeyCode == Keys.Enter) Pick(tree.SelectedNode); };
            labelQuery.Dock = DockStyle.Bottom;
            labelQuery.Height = 20;
            Controls.Add(tree);
            Controls.Add(labelQuery);
            ShowQuery();
        }

        /// <summary> The query, a single SELECT over the database's tables and views; "" for none. </summary>
        public string SQL {
            get { return sql; }
            // Text this stub cannot parse throws FormatException, whereas the library throws its
            // own parsing exception.
            set {
                string text = (value ?? "").Trim();
                List<SqlToken> tokens = SyntaxProvider.Tokenize(text);
                List<SourceRef> sources = text.Length == 0 ? new List<SourceRef>() : Parse(text, tokens);
                sql = text;
                Tokens = tokens;
                Sources = sources;
                ShowQuery();
                if(SQLChanged != null) SQLChanged(this, EventArgs.Empty);
            }
        }

        /// <summary> Reads the tables and views from MetadataProvider again and lists them. </summary>
        public void RefreshDatasourcesMetadata() {
            Objects = MetadataProvider.ReadObjects();
            tree.BeginUpdate();
            tree.Nodes.Clear();
            tree.ImageList = VisualOptions.TabsImageList;
            tree.ImageIndex = tree.SelectedImageIndex = MetadataStructureOptions.FolderImageIndex;
            TreeNode root = tree.Nodes.Add(MetadataProvider.DatabaseName);
            root.ImageIndex = root.SelectedImageIndex = MetadataStructureOptions.DatabaseImageIndex;
            foreach(var schema in Objects.GroupBy(o => MetadataStructureOptions.GroupBySchemas ? o.Schema : "")) {
                TreeNode parent = root;
                if(schema.Key.Length > 0) {
                    parent = root.Nodes.Add(schema.Key);
                    parent.ImageIndex = parent.SelectedImageIndex = MetadataStructureOptions.SchemaImageIndex;
                }
                TreeNode tables = parent.Nodes.Add("Tables");
                TreeNode views = parent.Nodes.Add("Views");
                foreach(MetadataObject o in schema.OrderBy(o => o.Name, StringComparer.OrdinalIgnoreCase)) {
                    TreeNode node = (o.IsView ? views : tables).Nodes.Add(MetadataStructureOptions.GroupBySchemas || o.Schema.Length == 0 ? o.Name : o.Schema + "." + o.Name);
                    node.Tag = o;
                }
                parent.ExpandAll();
            }
            root.Expand();
            tree.EndUpdate();
            ShowQuery();
        }

        private void Pick(TreeNode node) {
            MetadataObject o = node == null ? null : node.Tag as MetadataObject;
            if(o == null) return;
            SQL = "SELECT * FROM " + (o.Schema.Length > 0 ? SyntaxProvider.QuoteName(o.Schema) + "." : "") + SyntaxProvider.QuoteName(o.Name);
        }

        /// <summary> Marks the query's tables and views in bold and names them below the tree. </summary>
        private void ShowQuery() {
            Stack<TreeNode> todo = new Stack<TreeNode>(tree.Nodes.Cast<TreeNode>());
            while(todo.Count > 0) {
                TreeNode node = todo.Pop();
                foreach(TreeNode child in node.Nodes) todo.Push(child);
                bool inQuery = Sources.Any(s => s.Object == node.Tag);
                node.NodeFont = inQuery ? new Font(tree.Font, FontStyle.Bold) : null;
            }
            labelQuery.Text = Sources.Count == 0 ? "Double-click a table or view to select from it."
                : "Query from: " + string.Join(", ", Sources.Select(s => s.Object.Name));
        }

        /// <summary>
        /// Checks that tokens hold one SELECT with a FROM list of known tables and views, and returns them;
        /// anything else throws with the reason and where it lies.
        /// </summary>
        private List<SourceRef> Parse(string text, List<SqlToken> tokens) {
            int end = tokens.Count;
            if(end == 0 || !tokens[0].Is("SELECT"))
                throw GenericSyntaxProvider.Error(text, end == 0 ? 0 : tokens[0].Start, "SELECT expected, but " + (end == 0 ? "no statement" : "'" + tokens[0].Text + "'") + " found. Only a SELECT query can be built.");
            int depth = 0, from = -1;
            for(int k = 0; k < tokens.Count; k++) {
                SqlToken t = tokens[k];
                if(t.Is("(")) depth++;
                else if(t.Is(")") && --depth < 0)
                    throw GenericSyntaxProvider.Error(text, t.Start, "Unexpected ')'.");
                else if(t.Is(";") && depth == 0) {
                    if(k < tokens.Count - 1)
                        throw GenericSyntaxProvider.Error(text, tokens[k + 1].Start, "Only one statement can be built, but '" + tokens[k + 1].Text + "' follows ';'.");
                    end = k;
                }
                else if(t.Is("FROM") && depth == 0 && from < 0)
                    from = k;
                else if(t.Is("SELECT") && depth == 0 && k > 0 && !tokens[k - 1].Is("UNION") && !(k > 1 && tokens[k - 1].Is("ALL") && tokens[k - 2].Is("UNION")))
                    throw GenericSyntaxProvider.Error(text, t.Start, "Only one statement can be built, but another SELECT begins here.");
            }
            if(depth > 0) throw GenericSyntaxProvider.Error(text, text.Length, "')' expected.");
            if(from < 0) throw GenericSyntaxProvider.Error(text, text.Length, "FROM expected: the query names no table or view.");

            List<SourceRef> sources = new List<SourceRef>();
            int i = from + 1;
            while(true) {
                // One source: a derived table in parentheses or a table or view name, then its alias.
                if(i >= end) throw GenericSyntaxProvider.Error(text, text.Length, "Table or view name expected.");
                if(tokens[i].Is("("))
                    i = SkipParentheses(tokens, i);
                else
                    sources.Add(ReadSource(text, tokens, ref i, end));
                if(i < end && tokens[i].Is("AS")) i += 2;
                else if(i < end && (tokens[i].Kind == SqlTokenKind.QuotedName || tokens[i].Kind == SqlTokenKind.Word && !SyntaxProvider.IsKeyword(tokens[i]))) i++;
                if(i < end && tokens[i].Is("ON")) {
                    i++;
                    while(i < end && !tokens[i].Is(",") && !joinWords.Any(tokens[i].Is) && !clauseWords.Any(tokens[i].Is))
                        i = tokens[i].Is("(") ? SkipParentheses(tokens, i) : i + 1;
                }
                if(i >= end || clauseWords.Any(tokens[i].Is)) break;
                if(tokens[i].Is(",")) {
                    i++;
                    continue;
                }
                if(!joinWords.Any(tokens[i].Is))
                    throw GenericSyntaxProvider.Error(text, tokens[i].Start, "Unexpected '" + tokens[i].Text + "'.");
                while(i < end && !tokens[i].Is("JOIN") && joinWords.Any(tokens[i].Is)) i++;
                if(i >= end || !tokens[i].Is("JOIN"))
                    throw GenericSyntaxProvider.Error(text, i < end ? tokens[i].Start : text.Length, "JOIN expected.");
                i++;
            }
            return sources;
        }

        /// <summary> Reads a name (with its prefixes) at i and finds the table or view it names. </summary>
        private SourceRef ReadSource(string text, List<SqlToken> tokens, ref int i, int end) {
            int first = i;
            List<string> parts = new List<string>();
            while(true) {
                SqlToken t = tokens[i];
                if(t.Kind != SqlTokenKind.QuotedName && (t.Kind != SqlTokenKind.Word || SyntaxProvider.IsKeyword(t)))
                    throw GenericSyntaxProvider.Error(text, t.Start, "Table or view name expected, but '" + t.Text + "' found.");
                parts.Add(t.Name);
                i++;
                if(i + 1 < end && tokens[i].Is(".")) i++;
                else break;
            }
            string name = parts[parts.Count - 1];
            string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
            MetadataObject o = Objects.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                && (schema == null || string.Equals(m.Schema, schema, StringComparison.OrdinalIgnoreCase)));
            if(o == null)
                throw GenericSyntaxProvider.Error(text, tokens[first].Start, "Unknown object '" + string.Join(".", parts) + "': the database has no such table or view.");
            return new SourceRef(o, tokens[first].Start, tokens[i - 1].Start);
        }

        private static int SkipParentheses(List<SqlToken> tokens, int i) {
            int depth = 0;
            do {
                if(tokens[i].Is("(")) depth++;
                else if(tokens[i].Is(")")) depth--;
                i++;
            } while(depth > 0);
            return i;
        }
    }

    public class VisualOptions {
        public ImageList TabsImageList { get; set; }
    }

    public class MetadataStructureOptions {
        public int FolderImageIndex { get; set; }
        public int SchemaImageIndex { get; set; }
        public int DatabaseImageIndex { get; set; }
        public bool GroupBySchemas { get; set; }
    }

    /// <summary> A table or view in the query's FROM list, with where its name and its last part begin. </summary>
    internal class SourceRef {
        public readonly MetadataObject Object;
        public readonly int Start;
        public readonly int NameStart;

        public SourceRef(MetadataObject o, int start, int nameStart) {
            Object = o;
            Start = start;
            NameStart = nameStart;
        }
    }
}
