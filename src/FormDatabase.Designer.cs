namespace myOleDbExpress {
    partial class FormDatabase {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDatabase));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useRelationsToChildTablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useRelationsToParentTablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPageTables = new System.Windows.Forms.TabPage();
            this.listViewTables = new System.Windows.Forms.ListView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.openDefinitionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dropToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.selectNonemptyItemsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectByMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deselectByMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.invertSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.tabPageViews = new System.Windows.Forms.TabPage();
            this.listViewViews = new System.Windows.Forms.ListView();
            this.tabPageProcedures = new System.Windows.Forms.TabPage();
            this.listViewProcedures = new System.Windows.Forms.ListView();
            this.contextMenuStripProcedures = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSpExec = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSpModify = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSpDrop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSpRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.renameDatabaseStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPageSQL = new System.Windows.Forms.TabPage();
            this.splitContSqlMain = new System.Windows.Forms.SplitContainer();
            this.splitContQuery = new System.Windows.Forms.SplitContainer();
            this.textBoxSQL = new myOleDbExpress.SyntaxHighlightingTextBox.SyntaxHighlightingTextBox();
            this.splitContResults = new System.Windows.Forms.SplitContainer();
            this.textBoxSQLresult = new System.Windows.Forms.TextBox();
            this.dataGridResult = new System.Windows.Forms.DataGrid();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsiExecute = new System.Windows.Forms.ToolStripButton();
            this.tsiLoad = new System.Windows.Forms.ToolStripButton();
            this.tsiSave = new System.Windows.Forms.ToolStripButton();
            this.tsiCreateTableScript = new System.Windows.Forms.ToolStripButton();
            this.tsiQueryBuilder = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsiHighlight = new System.Windows.Forms.ToolStripButton();
            this.tsiWordWrap = new System.Windows.Forms.ToolStripButton();
            this.tabPageSchemas = new System.Windows.Forms.TabPage();
            this.dataGridSchema = new System.Windows.Forms.DataGrid();
            this.contextMenuStripSchemas = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addAllSchemaTablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.mainMenu.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.tabPageTables.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.tabPageViews.SuspendLayout();
            this.tabPageProcedures.SuspendLayout();
            this.contextMenuStripProcedures.SuspendLayout();
            this.tabPageSQL.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContSqlMain)).BeginInit();
            this.splitContSqlMain.Panel1.SuspendLayout();
            this.splitContSqlMain.Panel2.SuspendLayout();
            this.splitContSqlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContQuery)).BeginInit();
            this.splitContQuery.Panel2.SuspendLayout();
            this.splitContQuery.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContResults)).BeginInit();
            this.splitContResults.Panel1.SuspendLayout();
            this.splitContResults.Panel2.SuspendLayout();
            this.splitContResults.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridResult)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.tabPageSchemas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridSchema)).BeginInit();
            this.contextMenuStripSchemas.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.mainMenu.Size = new System.Drawing.Size(843, 30);
            this.mainMenu.TabIndex = 0;
            this.mainMenu.Text = "menuStrip1";
            this.mainMenu.Visible = false;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.MergeIndex = 0;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 26);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.MergeIndex = 10;
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(120, 26);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.useRelationsToChildTablesToolStripMenuItem,
            this.useRelationsToParentTablesToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(74, 26);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // useRelationsToChildTablesToolStripMenuItem
            // 
            this.useRelationsToChildTablesToolStripMenuItem.Checked = true;
            this.useRelationsToChildTablesToolStripMenuItem.CheckOnClick = true;
            this.useRelationsToChildTablesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.useRelationsToChildTablesToolStripMenuItem.Name = "useRelationsToChildTablesToolStripMenuItem";
            this.useRelationsToChildTablesToolStripMenuItem.Size = new System.Drawing.Size(278, 26);
            this.useRelationsToChildTablesToolStripMenuItem.Text = "Use relations to child tables";
            // 
            // useRelationsToParentTablesToolStripMenuItem
            // 
            this.useRelationsToParentTablesToolStripMenuItem.Checked = true;
            this.useRelationsToParentTablesToolStripMenuItem.CheckOnClick = true;
            this.useRelationsToParentTablesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.useRelationsToParentTablesToolStripMenuItem.Name = "useRelationsToParentTablesToolStripMenuItem";
            this.useRelationsToParentTablesToolStripMenuItem.Size = new System.Drawing.Size(278, 26);
            this.useRelationsToParentTablesToolStripMenuItem.Text = "Use relations to parent tables";
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPageTables);
            this.tabControlMain.Controls.Add(this.tabPageViews);
            this.tabControlMain.Controls.Add(this.tabPageProcedures);
            this.tabControlMain.Controls.Add(this.tabPageSQL);
            this.tabControlMain.Controls.Add(this.tabPageSchemas);
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 0);
            this.tabControlMain.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(843, 607);
            this.tabControlMain.TabIndex = 1;
            // 
            // tabPageTables
            // 
            this.tabPageTables.Controls.Add(this.progressBar1);
            this.tabPageTables.Controls.Add(this.listViewTables);
            this.tabPageTables.Location = new System.Drawing.Point(4, 25);
            this.tabPageTables.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageTables.Name = "tabPageTables";
            this.tabPageTables.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageTables.Size = new System.Drawing.Size(835, 578);
            this.tabPageTables.TabIndex = 0;
            this.tabPageTables.Text = "Tables";
            this.tabPageTables.UseVisualStyleBackColor = true;
            // 
            // listViewTables
            // 
            this.listViewTables.ContextMenuStrip = this.contextMenuStrip;
            this.listViewTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewTables.HideSelection = false;
            this.listViewTables.Location = new System.Drawing.Point(4, 4);
            this.listViewTables.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.listViewTables.Name = "listViewTables";
            this.listViewTables.Size = new System.Drawing.Size(827, 570);
            this.listViewTables.SmallImageList = this.imageListIcons;
            this.listViewTables.TabIndex = 0;
            this.listViewTables.UseCompatibleStateImageBehavior = false;
            this.listViewTables.View = System.Windows.Forms.View.List;
            this.listViewTables.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showDataToolStripMenuItem,
            this.exportDataToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.toolStripMenuItem1,
            this.openDefinitionToolStripMenuItem,
            this.dropToolStripMenuItem,
            this.createToolStripMenuItem,
            this.toolStripMenuItem2,
            this.refreshToolStripMenuItem,
            this.selectionToolStripMenuItem,
            this.renameToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(218, 250);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // showDataToolStripMenuItem
            // 
            this.showDataToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.showDataToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.NewVerticalTabGroup;
            this.showDataToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showDataToolStripMenuItem.Name = "showDataToolStripMenuItem";
            this.showDataToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.showDataToolStripMenuItem.Text = "Show data";
            this.showDataToolStripMenuItem.Click += new System.EventHandler(this.showDataToolStripMenuItem_Click);
            // 
            // exportDataToolStripMenuItem
            // 
            this.exportDataToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.Get;
            this.exportDataToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.exportDataToolStripMenuItem.Name = "exportDataToolStripMenuItem";
            this.exportDataToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Control)));
            this.exportDataToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.exportDataToolStripMenuItem.Text = "Export data";
            this.exportDataToolStripMenuItem.Click += new System.EventHandler(this.exportDataToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.Clear;
            this.clearToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Delete | System.Windows.Forms.Keys.Control)));
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.clearToolStripMenuItem.Text = "Clear data";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(214, 6);
            // 
            // openDefinitionToolStripMenuItem
            // 
            this.openDefinitionToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.Toolbox;
            this.openDefinitionToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openDefinitionToolStripMenuItem.Name = "openDefinitionToolStripMenuItem";
            this.openDefinitionToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.openDefinitionToolStripMenuItem.Text = "Open definition";
            this.openDefinitionToolStripMenuItem.Click += new System.EventHandler(this.openDefinitionToolStripMenuItem_Click);
            // 
            // dropToolStripMenuItem
            // 
            this.dropToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.Drop;
            this.dropToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dropToolStripMenuItem.Name = "dropToolStripMenuItem";
            this.dropToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.dropToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.dropToolStripMenuItem.Text = "Drop";
            this.dropToolStripMenuItem.Click += new System.EventHandler(this.dropToolStripMenuItem_Click);
            // 
            // createToolStripMenuItem
            // 
            this.createToolStripMenuItem.Name = "createToolStripMenuItem";
            this.createToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.createToolStripMenuItem.Text = "Create";
            this.createToolStripMenuItem.Click += new System.EventHandler(this.createToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(214, 6);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.Refresh;
            this.refreshToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // selectionToolStripMenuItem
            // 
            this.selectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem1,
            this.selectNonemptyItemsToolStripMenuItem,
            this.selectByMaskToolStripMenuItem,
            this.deselectByMaskToolStripMenuItem,
            this.invertSelectionToolStripMenuItem,
            this.saveSelectionToolStripMenuItem,
            this.loadSelectionToolStripMenuItem});
            this.selectionToolStripMenuItem.Name = "selectionToolStripMenuItem";
            this.selectionToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.selectionToolStripMenuItem.Text = "Selection";
            // 
            // selectAllToolStripMenuItem1
            // 
            this.selectAllToolStripMenuItem1.Name = "selectAllToolStripMenuItem1";
            this.selectAllToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.selectAllToolStripMenuItem1.Size = new System.Drawing.Size(295, 26);
            this.selectAllToolStripMenuItem1.Text = "Select all";
            this.selectAllToolStripMenuItem1.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // selectNonemptyItemsToolStripMenuItem
            // 
            this.selectNonemptyItemsToolStripMenuItem.Name = "selectNonemptyItemsToolStripMenuItem";
            this.selectNonemptyItemsToolStripMenuItem.Size = new System.Drawing.Size(295, 26);
            this.selectNonemptyItemsToolStripMenuItem.Text = "Select non-empty items";
            this.selectNonemptyItemsToolStripMenuItem.Click += new System.EventHandler(this.selectNonemptyItemsToolStripMenuItem_Click);
            // 
            // selectByMaskToolStripMenuItem
            // 
            this.selectByMaskToolStripMenuItem.Name = "selectByMaskToolStripMenuItem";
            this.selectByMaskToolStripMenuItem.Size = new System.Drawing.Size(295, 26);
            this.selectByMaskToolStripMenuItem.Text = "Add to selection by mask";
            this.selectByMaskToolStripMenuItem.Click += new System.EventHandler(this.selectByMaskToolStripMenuItem_Click);
            // 
            // deselectByMaskToolStripMenuItem
            // 
            this.deselectByMaskToolStripMenuItem.Name = "deselectByMaskToolStripMenuItem";
            this.deselectByMaskToolStripMenuItem.Size = new System.Drawing.Size(295, 26);
            this.deselectByMaskToolStripMenuItem.Text = "Remove from selection by mask";
            this.deselectByMaskToolStripMenuItem.Click += new System.EventHandler(this.selectByMaskToolStripMenuItem_Click);
            // 
            // invertSelectionToolStripMenuItem
            // 
            this.invertSelectionToolStripMenuItem.Name = "invertSelectionToolStripMenuItem";
            this.invertSelectionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control)));
            this.invertSelectionToolStripMenuItem.Size = new System.Drawing.Size(295, 26);
            this.invertSelectionToolStripMenuItem.Text = "Invert selection";
            this.invertSelectionToolStripMenuItem.Click += new System.EventHandler(this.invertSelectionToolStripMenuItem_Click);
            // 
            // saveSelectionToolStripMenuItem
            // 
            this.saveSelectionToolStripMenuItem.Name = "saveSelectionToolStripMenuItem";
            this.saveSelectionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.saveSelectionToolStripMenuItem.Size = new System.Drawing.Size(295, 26);
            this.saveSelectionToolStripMenuItem.Text = "Save selection";
            this.saveSelectionToolStripMenuItem.Click += new System.EventHandler(this.saveSelectionToolStripMenuItem_Click);
            // 
            // loadSelectionToolStripMenuItem
            // 
            this.loadSelectionToolStripMenuItem.Name = "loadSelectionToolStripMenuItem";
            this.loadSelectionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Control)));
            this.loadSelectionToolStripMenuItem.Size = new System.Drawing.Size(295, 26);
            this.loadSelectionToolStripMenuItem.Text = "Load selection";
            this.loadSelectionToolStripMenuItem.Click += new System.EventHandler(this.loadSelectionToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
            this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListIcons.Images.SetKeyName(0, "table");
            this.imageListIcons.Images.SetKeyName(1, "view");
            this.imageListIcons.Images.SetKeyName(2, "procedure");
            this.imageListIcons.Images.SetKeyName(3, "database");
            // 
            // tabPageViews
            // 
            this.tabPageViews.Controls.Add(this.listViewViews);
            this.tabPageViews.Location = new System.Drawing.Point(4, 25);
            this.tabPageViews.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageViews.Name = "tabPageViews";
            this.tabPageViews.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageViews.Size = new System.Drawing.Size(835, 578);
            this.tabPageViews.TabIndex = 1;
            this.tabPageViews.Text = "Views";
            this.tabPageViews.UseVisualStyleBackColor = true;
            // 
            // listViewViews
            // 
            this.listViewViews.ContextMenuStrip = this.contextMenuStrip;
            this.listViewViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewViews.HideSelection = false;
            this.listViewViews.Location = new System.Drawing.Point(4, 4);
            this.listViewViews.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.listViewViews.Name = "listViewViews";
            this.listViewViews.Size = new System.Drawing.Size(827, 570);
            this.listViewViews.SmallImageList = this.imageListIcons;
            this.listViewViews.TabIndex = 0;
            this.listViewViews.UseCompatibleStateImageBehavior = false;
            this.listViewViews.View = System.Windows.Forms.View.List;
            this.listViewViews.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // tabPageProcedures
            // 
            this.tabPageProcedures.Controls.Add(this.listViewProcedures);
            this.tabPageProcedures.Location = new System.Drawing.Point(4, 25);
            this.tabPageProcedures.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageProcedures.Name = "tabPageProcedures";
            this.tabPageProcedures.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageProcedures.Size = new System.Drawing.Size(835, 578);
            this.tabPageProcedures.TabIndex = 3;
            this.tabPageProcedures.Text = "Procedures";
            this.tabPageProcedures.UseVisualStyleBackColor = true;
            // 
            // listViewProcedures
            // 
            this.listViewProcedures.ContextMenuStrip = this.contextMenuStripProcedures;
            this.listViewProcedures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewProcedures.Location = new System.Drawing.Point(4, 4);
            this.listViewProcedures.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.listViewProcedures.Name = "listViewProcedures";
            this.listViewProcedures.Size = new System.Drawing.Size(827, 570);
            this.listViewProcedures.SmallImageList = this.imageListIcons;
            this.listViewProcedures.TabIndex = 0;
            this.listViewProcedures.UseCompatibleStateImageBehavior = false;
            this.listViewProcedures.View = System.Windows.Forms.View.List;
            this.listViewProcedures.DoubleClick += new System.EventHandler(this.listViewProcedures_DoubleClick);
            // 
            // contextMenuStripProcedures
            // 
            this.contextMenuStripProcedures.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripProcedures.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSpExec,
            this.toolStripMenuItem4,
            this.tsmiSpModify,
            this.tsmiSpDrop,
            this.toolStripMenuItem3,
            this.tsmiSpRefresh,
            this.renameDatabaseStripMenuItem1});
            this.contextMenuStripProcedures.Name = "contextMenuStripProcedures";
            this.contextMenuStripProcedures.Size = new System.Drawing.Size(238, 146);
            this.contextMenuStripProcedures.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripProcedures_Opening);
            // 
            // tsmiSpExec
            // 
            this.tsmiSpExec.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.tsmiSpExec.Image = myOleDbExpress.Properties.Resources.run;
            this.tsmiSpExec.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiSpExec.Name = "tsmiSpExec";
            this.tsmiSpExec.Size = new System.Drawing.Size(237, 26);
            this.tsmiSpExec.Text = "Prepare execute script";
            this.tsmiSpExec.Click += new System.EventHandler(this.tsmiSpExec_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(234, 6);
            // 
            // tsmiSpModify
            // 
            this.tsmiSpModify.Image = myOleDbExpress.Properties.Resources.Toolbox;
            this.tsmiSpModify.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiSpModify.Name = "tsmiSpModify";
            this.tsmiSpModify.Size = new System.Drawing.Size(237, 26);
            this.tsmiSpModify.Text = "Open definition";
            this.tsmiSpModify.Click += new System.EventHandler(this.tsmiSpModify_Click);
            // 
            // tsmiSpDrop
            // 
            this.tsmiSpDrop.Image = myOleDbExpress.Properties.Resources.Drop;
            this.tsmiSpDrop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiSpDrop.Name = "tsmiSpDrop";
            this.tsmiSpDrop.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.tsmiSpDrop.Size = new System.Drawing.Size(237, 26);
            this.tsmiSpDrop.Text = "Drop";
            this.tsmiSpDrop.Click += new System.EventHandler(this.tsmiSpDrop_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(234, 6);
            // 
            // tsmiSpRefresh
            // 
            this.tsmiSpRefresh.Image = myOleDbExpress.Properties.Resources.Refresh;
            this.tsmiSpRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiSpRefresh.Name = "tsmiSpRefresh";
            this.tsmiSpRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.tsmiSpRefresh.Size = new System.Drawing.Size(237, 26);
            this.tsmiSpRefresh.Text = "Refresh";
            this.tsmiSpRefresh.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // renameDatabaseStripMenuItem1
            // 
            this.renameDatabaseStripMenuItem1.Name = "renameDatabaseStripMenuItem1";
            this.renameDatabaseStripMenuItem1.Size = new System.Drawing.Size(237, 26);
            this.renameDatabaseStripMenuItem1.Text = "Rename";
            this.renameDatabaseStripMenuItem1.Click += new System.EventHandler(this.renameToolStripMenuItem1_Click);
            // 
            // tabPageSQL
            // 
            this.tabPageSQL.Controls.Add(this.splitContSqlMain);
            this.tabPageSQL.Controls.Add(this.toolStrip1);
            this.tabPageSQL.Location = new System.Drawing.Point(4, 25);
            this.tabPageSQL.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageSQL.Name = "tabPageSQL";
            this.tabPageSQL.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageSQL.Size = new System.Drawing.Size(835, 578);
            this.tabPageSQL.TabIndex = 2;
            this.tabPageSQL.Text = "SQL";
            this.tabPageSQL.UseVisualStyleBackColor = true;
            // 
            // splitContSqlMain
            // 
            this.splitContSqlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContSqlMain.Location = new System.Drawing.Point(4, 31);
            this.splitContSqlMain.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitContSqlMain.Name = "splitContSqlMain";
            this.splitContSqlMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContSqlMain.Panel1
            // 
            this.splitContSqlMain.Panel1.Controls.Add(this.splitContQuery);
            this.splitContSqlMain.Panel1MinSize = 160;
            // 
            // splitContSqlMain.Panel2
            // 
            this.splitContSqlMain.Panel2.Controls.Add(this.splitContResults);
            this.splitContSqlMain.Panel2MinSize = 60;
            this.splitContSqlMain.Size = new System.Drawing.Size(827, 543);
            this.splitContSqlMain.SplitterDistance = 434;
            this.splitContSqlMain.SplitterWidth = 5;
            this.splitContSqlMain.TabIndex = 5;
            // 
            // splitContQuery
            // 
            this.splitContQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContQuery.Location = new System.Drawing.Point(0, 0);
            this.splitContQuery.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitContQuery.Name = "splitContQuery";
            this.splitContQuery.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContQuery.Panel1Collapsed = true;
            this.splitContQuery.Panel1MinSize = 120;
            // 
            // splitContQuery.Panel2
            // 
            this.splitContQuery.Panel2.Controls.Add(this.textBoxSQL);
            this.splitContQuery.Panel2MinSize = 40;
            this.splitContQuery.Size = new System.Drawing.Size(827, 434);
            this.splitContQuery.SplitterDistance = 166;
            this.splitContQuery.SplitterWidth = 5;
            this.splitContQuery.TabIndex = 1;
            // 
            // textBoxSQL
            // 
            this.textBoxSQL.AcceptsTab = true;
            this.textBoxSQL.CaseSensitive = false;
            this.textBoxSQL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxSQL.EnableAutoCompleteForm = false;
            this.textBoxSQL.EnableHighlihting = true;
            this.textBoxSQL.FilterAutoComplete = false;
            this.textBoxSQL.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textBoxSQL.HideSelection = false;
            this.textBoxSQL.Location = new System.Drawing.Point(0, 0);
            this.textBoxSQL.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxSQL.MaxUndoRedoSteps = 50;
            this.textBoxSQL.Name = "textBoxSQL";
            this.textBoxSQL.Size = new System.Drawing.Size(827, 434);
            this.textBoxSQL.TabIndex = 0;
            this.textBoxSQL.Text = "";
            this.textBoxSQL.WordWrap = false;
            this.textBoxSQL.TextChanged += new System.EventHandler(this.textBoxSQL_TextChanged);
            this.textBoxSQL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSQL_KeyDown);
            this.textBoxSQL.Leave += new System.EventHandler(this.textBoxSQL_Leave);
            // 
            // splitContResults
            // 
            this.splitContResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContResults.Location = new System.Drawing.Point(0, 0);
            this.splitContResults.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitContResults.Name = "splitContResults";
            // 
            // splitContResults.Panel1
            // 
            this.splitContResults.Panel1.Controls.Add(this.textBoxSQLresult);
            // 
            // splitContResults.Panel2
            // 
            this.splitContResults.Panel2.Controls.Add(this.dataGridResult);
            this.splitContResults.Size = new System.Drawing.Size(827, 104);
            this.splitContResults.SplitterDistance = 361;
            this.splitContResults.SplitterWidth = 5;
            this.splitContResults.TabIndex = 4;
            // 
            // textBoxSQLresult
            // 
            this.textBoxSQLresult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxSQLresult.Location = new System.Drawing.Point(0, 0);
            this.textBoxSQLresult.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxSQLresult.Multiline = true;
            this.textBoxSQLresult.Name = "textBoxSQLresult";
            this.textBoxSQLresult.ReadOnly = true;
            this.textBoxSQLresult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSQLresult.Size = new System.Drawing.Size(361, 104);
            this.textBoxSQLresult.TabIndex = 3;
            this.textBoxSQLresult.WordWrap = false;
            // 
            // dataGridResult
            // 
            this.dataGridResult.DataMember = "";
            this.dataGridResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridResult.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridResult.Location = new System.Drawing.Point(0, 0);
            this.dataGridResult.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.dataGridResult.Name = "dataGridResult";
            this.dataGridResult.ReadOnly = true;
            this.dataGridResult.Size = new System.Drawing.Size(461, 104);
            this.dataGridResult.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsiExecute,
            this.tsiLoad,
            this.tsiSave,
            this.tsiCreateTableScript,
            this.tsiQueryBuilder,
            this.toolStripSeparator1,
            this.tsiHighlight,
            this.tsiWordWrap});
            this.toolStrip1.Location = new System.Drawing.Point(4, 4);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(827, 27);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsiExecute
            // 
            this.tsiExecute.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsiExecute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiExecute.Image = myOleDbExpress.Properties.Resources.run;
            this.tsiExecute.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiExecute.Name = "tsiExecute";
            this.tsiExecute.Size = new System.Drawing.Size(24, 24);
            this.tsiExecute.Text = "Execute";
            this.tsiExecute.Click += new System.EventHandler(this.tsiExecute_Click);
            // 
            // tsiLoad
            // 
            this.tsiLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiLoad.Image = myOleDbExpress.Properties.Resources.OpenFile;
            this.tsiLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiLoad.Name = "tsiLoad";
            this.tsiLoad.Size = new System.Drawing.Size(24, 24);
            this.tsiLoad.Text = "Load from file";
            this.tsiLoad.Click += new System.EventHandler(this.tsiLoad_Click);
            // 
            // tsiSave
            // 
            this.tsiSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiSave.Image = myOleDbExpress.Properties.Resources.Save;
            this.tsiSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiSave.Name = "tsiSave";
            this.tsiSave.Size = new System.Drawing.Size(24, 24);
            this.tsiSave.Text = "Save to file";
            this.tsiSave.Click += new System.EventHandler(this.tsiSave_Click);
            // 
            // tsiCreateTableScript
            // 
            this.tsiCreateTableScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiCreateTableScript.Image = myOleDbExpress.Properties.Resources.addTable;
            this.tsiCreateTableScript.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiCreateTableScript.Name = "tsiCreateTableScript";
            this.tsiCreateTableScript.Size = new System.Drawing.Size(24, 24);
            this.tsiCreateTableScript.Text = "Create table script wizard";
            this.tsiCreateTableScript.Click += new System.EventHandler(this.butCreateTable_Click);
            // 
            // tsiQueryBuilder
            // 
            this.tsiQueryBuilder.CheckOnClick = true;
            this.tsiQueryBuilder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiQueryBuilder.Image = ((System.Drawing.Image)(resources.GetObject("tsiQueryBuilder.Image")));
            this.tsiQueryBuilder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiQueryBuilder.Name = "tsiQueryBuilder";
            this.tsiQueryBuilder.Size = new System.Drawing.Size(24, 24);
            this.tsiQueryBuilder.Text = "Visual query builder";
            this.tsiQueryBuilder.Click += new System.EventHandler(this.tsiQueryBuilder_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // tsiHighlight
            // 
            this.tsiHighlight.Checked = true;
            this.tsiHighlight.CheckOnClick = true;
            this.tsiHighlight.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsiHighlight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiHighlight.Image = myOleDbExpress.Properties.Resources.SyntaxHighlight;
            this.tsiHighlight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiHighlight.Name = "tsiHighlight";
            this.tsiHighlight.Size = new System.Drawing.Size(24, 24);
            this.tsiHighlight.Text = "Syntax highlighting";
            this.tsiHighlight.Click += new System.EventHandler(this.tsiHighlight_Click);
            // 
            // tsiWordWrap
            // 
            this.tsiWordWrap.CheckOnClick = true;
            this.tsiWordWrap.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsiWordWrap.Image = myOleDbExpress.Properties.Resources.WordWrap;
            this.tsiWordWrap.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsiWordWrap.Name = "tsiWordWrap";
            this.tsiWordWrap.Size = new System.Drawing.Size(24, 24);
            this.tsiWordWrap.Text = "Word wrap";
            this.tsiWordWrap.Click += new System.EventHandler(this.tsiWordWrap_Click);
            // 
            // tabPageSchemas
            // 
            this.tabPageSchemas.Controls.Add(this.dataGridSchema);
            this.tabPageSchemas.Location = new System.Drawing.Point(4, 25);
            this.tabPageSchemas.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageSchemas.Name = "tabPageSchemas";
            this.tabPageSchemas.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPageSchemas.Size = new System.Drawing.Size(835, 578);
            this.tabPageSchemas.TabIndex = 2;
            this.tabPageSchemas.Text = "Schemas";
            this.tabPageSchemas.UseVisualStyleBackColor = true;
            // 
            // dataGridSchema
            // 
            this.dataGridSchema.ContextMenuStrip = this.contextMenuStripSchemas;
            this.dataGridSchema.DataMember = "";
            this.dataGridSchema.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridSchema.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridSchema.Location = new System.Drawing.Point(4, 4);
            this.dataGridSchema.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.dataGridSchema.Name = "dataGridSchema";
            this.dataGridSchema.ParentRowsVisible = false;
            this.dataGridSchema.ReadOnly = true;
            this.dataGridSchema.Size = new System.Drawing.Size(827, 570);
            this.dataGridSchema.TabIndex = 0;
            // 
            // contextMenuStripSchemas
            // 
            this.contextMenuStripSchemas.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripSchemas.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addAllSchemaTablesToolStripMenuItem});
            this.contextMenuStripSchemas.Name = "contextMenuStripSchemas";
            this.contextMenuStripSchemas.Size = new System.Drawing.Size(231, 30);
            // 
            // addAllSchemaTablesToolStripMenuItem
            // 
            this.addAllSchemaTablesToolStripMenuItem.Image = myOleDbExpress.Properties.Resources.addTable;
            this.addAllSchemaTablesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addAllSchemaTablesToolStripMenuItem.Name = "addAllSchemaTablesToolStripMenuItem";
            this.addAllSchemaTablesToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
            this.addAllSchemaTablesToolStripMenuItem.Text = "Add all schema tables";
            this.addAllSchemaTablesToolStripMenuItem.Click += new System.EventHandler(this.addAllSchemaTablesToolStripMenuItem_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(92, 261);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(596, 23);
            this.progressBar1.TabIndex = 1;
            this.progressBar1.Visible = false;
            // 
            // FormDatabase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(843, 607);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.mainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mainMenu;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "FormDatabase";
            this.Text = "FormDatabase";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDatabase_FormClosing);
            this.Load += new System.EventHandler(this.FormDatabase_Load);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.tabControlMain.ResumeLayout(false);
            this.tabPageTables.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            this.tabPageViews.ResumeLayout(false);
            this.tabPageProcedures.ResumeLayout(false);
            this.contextMenuStripProcedures.ResumeLayout(false);
            this.tabPageSQL.ResumeLayout(false);
            this.tabPageSQL.PerformLayout();
            this.splitContSqlMain.Panel1.ResumeLayout(false);
            this.splitContSqlMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContSqlMain)).EndInit();
            this.splitContSqlMain.ResumeLayout(false);
            this.splitContQuery.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContQuery)).EndInit();
            this.splitContQuery.ResumeLayout(false);
            this.splitContResults.Panel1.ResumeLayout(false);
            this.splitContResults.Panel1.PerformLayout();
            this.splitContResults.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContResults)).EndInit();
            this.splitContResults.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridResult)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabPageSchemas.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridSchema)).EndInit();
            this.contextMenuStripSchemas.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip mainMenu;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tabPageTables;
        private System.Windows.Forms.TabPage tabPageViews;
        private System.Windows.Forms.DataGrid dataGridSchema;
        private System.Windows.Forms.ListView listViewTables;
        private System.Windows.Forms.ListView listViewViews;
        private System.Windows.Forms.ImageList imageListIcons;
        private System.Windows.Forms.TabPage tabPageSQL;
        private SyntaxHighlightingTextBox.SyntaxHighlightingTextBox textBoxSQL;
        private System.Windows.Forms.TextBox textBoxSQLresult;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dropToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPageSchemas;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSchemas;
        private System.Windows.Forms.ToolStripMenuItem addAllSchemaTablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useRelationsToChildTablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useRelationsToParentTablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem selectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveSelectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadSelectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem invertSelectionToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsiExecute;
        private System.Windows.Forms.ToolStripButton tsiLoad;
        private System.Windows.Forms.ToolStripButton tsiSave;
        private System.Windows.Forms.ToolStripButton tsiCreateTableScript;
        private System.Windows.Forms.SplitContainer splitContSqlMain;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsiHighlight;
        private System.Windows.Forms.ToolStripButton tsiWordWrap;
        private System.Windows.Forms.ToolStripMenuItem openDefinitionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectNonemptyItemsToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContResults;
        private System.Windows.Forms.DataGrid dataGridResult;
        private System.Windows.Forms.TabPage tabPageProcedures;
        private System.Windows.Forms.ListView listViewProcedures;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripProcedures;
        private System.Windows.Forms.ToolStripMenuItem tsmiSpExec;
        private System.Windows.Forms.ToolStripMenuItem tsmiSpModify;
        private System.Windows.Forms.ToolStripMenuItem tsmiSpDrop;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem tsmiSpRefresh;
        private System.Windows.Forms.ToolStripMenuItem selectByMaskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deselectByMaskToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContQuery;
        private System.Windows.Forms.ToolStripButton tsiQueryBuilder;
        private System.Windows.Forms.ToolStripMenuItem createToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameDatabaseStripMenuItem1;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
