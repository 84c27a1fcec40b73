// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace ActiveDatabaseSoftware.ActiveQueryBuilder
{
	public enum KeywordFormat { UpperCase, LowerCase }
	public enum ObjectPrefixSkipping { None, AllPossible }
	public class GenericSyntaxProvider { }
	public class OLEDBMetadataProvider { public OleDbConnection Connection { get; set; } }
	public class VisualOptions { public ImageList TabsImageList { get; set; } }
	public class MetadataStructureOptions
	{
		public int FolderImageIndex { get; set; }
		public int SchemaImageIndex { get; set; }
		public int DatabaseImageIndex { get; set; }
		public bool GroupBySchemas { get; set; }
	}
	public class QueryBuilder : Control
	{
		public QueryBuilder() { throw new NotImplementedException(); }
		public GenericSyntaxProvider SyntaxProvider { get; set; }
		public VisualOptions VisualOptions { get; } = new VisualOptions();
		public MetadataStructureOptions MetadataStructureOptions { get; } = new MetadataStructureOptions();
		public OLEDBMetadataProvider MetadataProvider { get; set; }
		public void RefreshDatasourcesMetadata() { }
		public string SQL { get; set; }
	}
	public class PlainTextSQLBuilder
	{
		public KeywordFormat KeywordFormat { get; set; }
		public ObjectPrefixSkipping ObjectPrefixSkipping { get; set; }
		public QueryBuilder QueryBuilder { get; set; }
		public string SQL { get; set; }
		public event EventHandler SQLUpdated;
	}
}
