/*
 * A WinForms window for browsing the database schema and for loading, editing, saving and running
 * SQL scripts on the engine's shared connection. The constructor fills the schema tree from
 * INFORMATION_SCHEMA.TABLES. It also fills the script menu from .sql files in the startup folder's
 * sql directory and in its provider-named subfolder. Running text that starts with SELECT fills
 * the result grid through a data adapter; any other text is split on semicolons and run one
 * statement at a time, with coloured log lines. For a SqlConnection, server info messages are
 * routed to the log from construction until the form closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using Courier.NET.engine;
using System.Globalization;
using MelveLin.util;
using Courier.NET.GUI;
using MelveLin.GUI;

namespace CourierPluginMaintaince
{
  public class SQLUtilForm : Form
  {
    #region Winforms init code
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton openSQLBtn;
    private System.Windows.Forms.ToolStripButton saveSQLBtn;
    private System.Windows.Forms.ToolStripButton execSQLBtn;
    private System.Windows.Forms.ToolStripButton ignoreErrorsBtn;
    private System.Windows.Forms.ToolStripDropDownButton utilBtn;
    private System.Windows.Forms.ToolStripMenuItem utilScriptItem;
    private System.Windows.Forms.Label warnLabel2;
    private System.Windows.Forms.Label warnLabel1;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private System.Windows.Forms.TreeView dbStructTree;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.TextBox sqlScriptBox;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.RichTextBox logBox;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.DataGridView dbGrid;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem SELECTToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem SELECTTOP100ToolStripMenuItem;
    
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLUtilForm));
      System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Таблицы");
      System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Представления");
      System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("База данных", new System.Windows.Forms.TreeNode[] {
            treeNode5,
            treeNode6});
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.openSQLBtn = new System.Windows.Forms.ToolStripButton();
      this.saveSQLBtn = new System.Windows.Forms.ToolStripButton();
      this.execSQLBtn = new System.Windows.Forms.ToolStripButton();
      this.ignoreErrorsBtn = new System.Windows.Forms.ToolStripButton();
      this.utilBtn = new System.Windows.Forms.ToolStripDropDownButton();
      this.utilScriptItem = new System.Windows.Forms.ToolStripMenuItem();
      this.warnLabel2 = new System.Windows.Forms.Label();
      this.warnLabel1 = new System.Windows.Forms.Label();
      this.splitContainer2 = new System.Windows.Forms.SplitContainer();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.sqlScriptBox = new System.Windows.Forms.TextBox();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.logBox = new System.Windows.Forms.RichTextBox();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.dbGrid = new System.Windows.Forms.DataGridView();
      this.dbStructTree = new System.Windows.Forms.TreeView();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.SELECTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.SELECTTOP100ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStrip1.SuspendLayout();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dbGrid)).BeginInit();
      this.contextMenuStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStrip1
      // 
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openSQLBtn,
            this.saveSQLBtn,
            this.execSQLBtn,
            this.ignoreErrorsBtn,
            this.utilBtn});
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(729, 25);
      this.toolStrip1.TabIndex = 0;
      this.toolStrip1.Text = "toolStrip1";
      // 
      // openSQLBtn
      // 
      this.openSQLBtn.Image = ((System.Drawing.Image)(resources.GetObject("openSQLBtn.Image")));
      this.openSQLBtn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.openSQLBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.openSQLBtn.Name = "openSQLBtn";
      this.openSQLBtn.Size = new System.Drawing.Size(73, 22);
      this.openSQLBtn.Text = "Открыть";
      this.openSQLBtn.Click += new System.EventHandler(this.openSQLBtn_Click);
      // 
      // saveSQLBtn
      // 
      this.saveSQLBtn.Image = ((System.Drawing.Image)(resources.GetObject("saveSQLBtn.Image")));
      this.saveSQLBtn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.saveSQLBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.saveSQLBtn.Name = "saveSQLBtn";
      this.saveSQLBtn.Size = new System.Drawing.Size(82, 22);
      this.saveSQLBtn.Text = "Сохранить";
      this.saveSQLBtn.Click += new System.EventHandler(this.saveSQLBtn_Click);
      // 
      // execSQLBtn
      // 
      this.execSQLBtn.Image = ((System.Drawing.Image)(resources.GetObject("execSQLBtn.Image")));
      this.execSQLBtn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.execSQLBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.execSQLBtn.Name = "execSQLBtn";
      this.execSQLBtn.Size = new System.Drawing.Size(119, 22);
      this.execSQLBtn.Text = "Исполнить скрипт";
      this.execSQLBtn.Click += new System.EventHandler(this.execSQLBtn_Click);
      // 
      // ignoreErrorsBtn
      // 
      this.ignoreErrorsBtn.CheckOnClick = true;
      this.ignoreErrorsBtn.Image = ((System.Drawing.Image)(resources.GetObject("ignoreErrorsBtn.Image")));
      this.ignoreErrorsBtn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.ignoreErrorsBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.ignoreErrorsBtn.Name = "ignoreErrorsBtn";
      this.ignoreErrorsBtn.Size = new System.Drawing.Size(140, 22);
      this.ignoreErrorsBtn.Text = "Игнорировать ошибки";
      this.ignoreErrorsBtn.CheckedChanged += new System.EventHandler(this.ignoreErrorsBtn_CheckedChanged);
      // 
      // utilBtn
      // 
      this.utilBtn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.utilScriptItem});
      this.utilBtn.Image = ((System.Drawing.Image)(resources.GetObject("utilBtn.Image")));
      this.utilBtn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.utilBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.utilBtn.Name = "utilBtn";
      this.utilBtn.Size = new System.Drawing.Size(132, 22);
      this.utilBtn.Text = "Полезные скрипты";
      // 
      // utilScriptItem
      // 
      this.utilScriptItem.Name = "utilScriptItem";
      this.utilScriptItem.Size = new System.Drawing.Size(253, 22);
      this.utilScriptItem.Tag = "DBVERSION";
      this.utilScriptItem.Text = "Получение версии структуры БД";
      this.utilScriptItem.Click += new System.EventHandler(this.utilScriptItem_Click);
      // 
      // warnLabel2
      // 
      this.warnLabel2.BackColor = System.Drawing.Color.Gold;
      this.warnLabel2.Dock = System.Windows.Forms.DockStyle.Top;
      this.warnLabel2.ForeColor = System.Drawing.Color.Red;
      this.warnLabel2.Location = new System.Drawing.Point(0, 62);
      this.warnLabel2.Name = "warnLabel2";
      this.warnLabel2.Size = new System.Drawing.Size(729, 17);
      this.warnLabel2.TabIndex = 4;
      this.warnLabel2.Text = "Используйте опцию игнорирования ошибок только после консультации со Службой Подде" +
          "ржки!";
      this.warnLabel2.Visible = false;
      // 
      // warnLabel1
      // 
      this.warnLabel1.BackColor = System.Drawing.Color.Gold;
      this.warnLabel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.warnLabel1.Location = new System.Drawing.Point(0, 25);
      this.warnLabel1.Name = "warnLabel1";
      this.warnLabel1.Size = new System.Drawing.Size(729, 37);
      this.warnLabel1.TabIndex = 3;
      this.warnLabel1.Text = resources.GetString("warnLabel1.Text");
      this.warnLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // splitContainer2
      // 
      this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer2.Location = new System.Drawing.Point(0, 79);
      this.splitContainer2.Name = "splitContainer2";
      // 
      // splitContainer2.Panel1
      // 
      this.splitContainer2.Panel1.Controls.Add(this.dbStructTree);
      // 
      // splitContainer2.Panel2
      // 
      this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
      this.splitContainer2.Size = new System.Drawing.Size(729, 340);
      this.splitContainer2.SplitterDistance = 177;
      this.splitContainer2.TabIndex = 5;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.sqlScriptBox);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
      this.splitContainer1.Size = new System.Drawing.Size(548, 340);
      this.splitContainer1.SplitterDistance = 176;
      this.splitContainer1.TabIndex = 2;
      // 
      // sqlScriptBox
      // 
      this.sqlScriptBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.sqlScriptBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.sqlScriptBox.Location = new System.Drawing.Point(0, 0);
      this.sqlScriptBox.Multiline = true;
      this.sqlScriptBox.Name = "sqlScriptBox";
      this.sqlScriptBox.Size = new System.Drawing.Size(548, 176);
      this.sqlScriptBox.TabIndex = 0;
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(548, 160);
      this.tabControl1.TabIndex = 0;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.logBox);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage1.Size = new System.Drawing.Size(540, 134);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Лог исполнения скрипта";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // logBox
      // 
      this.logBox.BackColor = System.Drawing.Color.White;
      this.logBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.logBox.Location = new System.Drawing.Point(3, 3);
      this.logBox.Name = "logBox";
      this.logBox.ReadOnly = true;
      this.logBox.Size = new System.Drawing.Size(534, 128);
      this.logBox.TabIndex = 0;
      this.logBox.Text = "";
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.dbGrid);
      this.tabPage2.Location = new System.Drawing.Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage2.Size = new System.Drawing.Size(540, 134);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Результаты выборки";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // dbGrid
      // 
      this.dbGrid.AllowUserToAddRows = false;
      this.dbGrid.AllowUserToDeleteRows = false;
      this.dbGrid.AllowUserToResizeRows = false;
      this.dbGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader;
      this.dbGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dbGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this.dbGrid.Location = new System.Drawing.Point(3, 3);
      this.dbGrid.Name = "dbGrid";
      this.dbGrid.ShowCellErrors = false;
      this.dbGrid.Size = new System.Drawing.Size(534, 128);
      this.dbGrid.TabIndex = 0;
      this.dbGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dbGrid_CellDoubleClick);
      this.dbGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dbGrid_DataError);
      // 
      // dbStructTree
      // 
      this.dbStructTree.ContextMenuStrip = this.contextMenuStrip1;
      this.dbStructTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dbStructTree.Location = new System.Drawing.Point(0, 0);
      this.dbStructTree.Name = "dbStructTree";
      treeNode5.Name = "Node1";
      treeNode5.Text = "Таблицы";
      treeNode6.Name = "Node2";
      treeNode6.Text = "Представления";
      treeNode7.Name = "Node0";
      treeNode7.Text = "База данных";
      this.dbStructTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode7});
      this.dbStructTree.Size = new System.Drawing.Size(177, 340);
      this.dbStructTree.TabIndex = 0;
      this.dbStructTree.DoubleClick += new System.EventHandler(this.dbStructTree_DoubleClick);
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SELECTToolStripMenuItem,
            this.SELECTTOP100ToolStripMenuItem});
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      this.contextMenuStrip1.Size = new System.Drawing.Size(252, 70);
      this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
      // 
      // SELECTToolStripMenuItem
      // 
      this.SELECTToolStripMenuItem.Name = "SELECTToolStripMenuItem";
      this.SELECTToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
      this.SELECTToolStripMenuItem.Text = "Сгенерировать SELECT";
      this.SELECTToolStripMenuItem.Click += new System.EventHandler(this.SELECTToolStripMenuItem_Click);
      // 
      // SELECTTOP100ToolStripMenuItem
      // 
      this.SELECTTOP100ToolStripMenuItem.Name = "SELECTTOP100ToolStripMenuItem";
      this.SELECTTOP100ToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
      this.SELECTTOP100ToolStripMenuItem.Text = "Сгенерировать SELECT TOP(100)";
      this.SELECTTOP100ToolStripMenuItem.Click += new System.EventHandler(this.SELECTTOP100ToolStripMenuItem_Click);
      // 
      // SQLUtilForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(729, 419);
      this.Controls.Add(this.splitContainer2);
      this.Controls.Add(this.warnLabel2);
      this.Controls.Add(this.warnLabel1);
      this.Controls.Add(this.toolStrip1);
      this.Name = "SQLUtilForm";
      this.Text = "Утилита работы с БД";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SQLUtilForm_FormClosed);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      this.splitContainer2.ResumeLayout(false);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dbGrid)).EndInit();
      this.contextMenuStrip1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    #endregion

    CourierGUI gui = GenericArmGUI.getInstance() as CourierGUI;
    /// <summary>
    /// Image-list indexes that also mark node kinds: the double-click and context-menu handlers
    /// decide whether a node is a table or column by comparing its ImageIndex with these.
    /// </summary>
    int tableIcon = 0;
    int columnIcon = 0;
    /// <summary>
    /// Adapter and table of the most recent SELECT, replaced on every run; the table is what the
    /// grid is bound to.
    /// </summary>
    DbDataAdapter adapter = null; 
    DataTable table = null;

    public SQLUtilForm()
    {
      InitializeComponent(); 
      // In the designer the method stops here, so the engine and GUI singletons below are never
      // touched at design time.
      if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime) return;

      openSQLBtn.Image = GenericArmGUI.iconsCache.getIcon("fileopen.png", 16);
      saveSQLBtn.Image = GenericArmGUI.iconsCache.getIcon("filesave.png", 16);
      execSQLBtn.Image = GenericArmGUI.iconsCache.getIcon("1rightarrow.png", 16);
      ignoreErrorsBtn.Image = GenericArmGUI.iconsCache.getIcon("file_alert.png", 16);
      utilBtn.Image = GenericArmGUI.iconsCache.getIcon("exec.png", 16);

      // Must be resolved before loadDBStructure, which stamps these indexes onto the nodes it
      // creates.
      tableIcon = gui.getSmallIconIndex("package.png");
      columnIcon = gui.getSmallIconIndex("fulltext.png");

      loadSQLScriptsMenu();
      loadDBStructure();

      dbStructTree.ImageList = gui.getSmallIconImageList();

      // Only SqlConnection raises InfoMessage here; with other providers no server messages reach
      // the log.
      if (CourierEngine.Instance.getDBConnection() is SqlConnection)
      {
        (CourierEngine.Instance.getDBConnection() as SqlConnection).InfoMessage += new SqlInfoMessageEventHandler(onInfoMsg);
      }
    }

    /// <summary>
    /// Rows whose TABLE_TYPE contains TABLE (e.g. "BASE TABLE") go under the first child of the
    /// root, those containing VIEW under the second, and any other type is skipped. Column names
    /// are the keys of the first row from SELECT TOP(1), so an empty table gets no column nodes. A
    /// failure for one table is swallowed and the loop goes on; a failure of the outer query skips
    /// the expansion and folder icons.
    /// </summary>
    private void loadDBStructure()
    {
      try
      {
        List<Dictionary<string, object>> tblList = DBHelper.executeQuery("SELECT * FROM INFORMATION_SCHEMA.TABLES ORDER BY TABLE_NAME");
        foreach (Dictionary<string, object> tbl in tblList)
        {
          string tblName = tbl["TABLE_NAME"].ToString();
          string tblType = tbl["TABLE_TYPE"].ToString();
          TreeNode node = null;
          // Nodes[0].Nodes[0] and Nodes[0].Nodes[1] depend on the designer building the tree as
          // root, then tables, then views.
          if (tblType.Contains("TABLE")) node = dbStructTree.Nodes[0].Nodes[0].Nodes.Add(tblName);
          else if(tblType.Contains("VIEW")) node = dbStructTree.Nodes[0].Nodes[1].Nodes.Add(tblName);

          if (node != null)
          {
            // Views get the table icon too, so later handlers treat view nodes exactly like table
            // nodes.
            node.ImageIndex = this.tableIcon;

            try
            {
              List<Dictionary<string, object>> columns = DBHelper.executeQuery("SELECT TOP(1) * FROM " + tblName);
              if (columns != null && columns.Count > 0)
              {
                Dictionary<string, object> col = columns[0];
                foreach (KeyValuePair<string, object> kv in col)
                {
                  TreeNode child = node.Nodes.Add(kv.Key);
                  child.ImageIndex = this.columnIcon;
                }
              }
            }
            catch (Exception)
            {
            }
          }
        }

        dbStructTree.Nodes[0].Expand();
        dbStructTree.Nodes[0].Nodes[0].Expand();
        dbStructTree.Nodes[0].Nodes[1].Expand();
        dbStructTree.Nodes[0].ImageIndex = gui.getSmallIconIndex("database.png");
        dbStructTree.Nodes[0].Nodes[0].ImageIndex = gui.getSmallIconIndex("folder_blue.png");
        dbStructTree.Nodes[0].Nodes[1].ImageIndex = gui.getSmallIconIndex("folder_yellow.png");
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// The menu ends up as the fixed DBVERSION item, a separator, scripts from the sql folder,
    /// another separator, then scripts from the subfolder named after dbProv. Separators are added
    /// even when a folder is missing and adds nothing.
    /// </summary>
    private void loadSQLScriptsMenu()
    {
      string dbType = CourierEngine.Instance.dbProv;
      char dsSep = Path.DirectorySeparatorChar;
      string path = Application.StartupPath + dsSep + "sql";

      utilBtn.DropDownItems.Add(new ToolStripSeparator());
      addScriptMenuItems(path);

      utilBtn.DropDownItems.Add(new ToolStripSeparator());

      addScriptMenuItems(path + dsSep + dbType);
    }

    /// <summary>
    /// Writes the message in blue and each SqlError in maroon to both the log box and the logger.
    /// DoEvents lets the log repaint while a long script runs on the UI thread.
    /// </summary>
    protected void onInfoMsg(object sender, SqlInfoMessageEventArgs e)
    {
      addLogText(e.Source + ": " + e.Message, Color.Blue);
      RennefenLogger.warn(e.Source + ": " + e.Message);
      foreach (SqlError se in e.Errors)
      {
        addLogText(se.Source + ": код " + se.Number + " стр." + se.LineNumber + ":" + se.Message + "(" + se.Procedure + ")", Color.Maroon);
        RennefenLogger.warn(se.Source + ": код " + se.Number + " стр." + se.LineNumber + ":" + se.Message + "(" + se.Procedure + ")");
      }
      Application.DoEvents();
    }

    /// <summary>
    /// Only files with a .sql extension, in any letter case, become items. The item text drops the
    /// last four characters, e.g. "fix_index.sql" shows as "fix_index", and Tag keeps the full path
    /// for utilScriptItem_Click.
    /// </summary>
    private void addScriptMenuItems(string path)
    {
      if (!Directory.Exists(path)) return;
      
      string[] files = Directory.GetFiles(path);

      //Перечисляем файлы в выбранной директории
      foreach (string curFile in files)
      {
        FileInfo fileInfo = new FileInfo(curFile);
        //если файл не имеет расширения ".sql" - пропускается
        if (!fileInfo.Extension.ToLower().Equals(".sql"))
        {
          continue;
        }

        //создаём новую ToolStripMenuItem
        ToolStripItem toolitem = new ToolStripMenuItem(fileInfo.Name.Substring(0, fileInfo.Name.Length - 4));
        //присваиваем ToolStripMenuItem имя добавляемого скрипта
        toolitem.Tag = curFile;
        toolitem.Click += new EventHandler(utilScriptItem_Click);
        //добавляем к ToolStripMenuItem созданный пункт меню
        utilBtn.DropDownItems.Add(toolitem);
      }
    }

    /// <summary>
    /// The start position is taken before appending so that exactly the new text can be selected
    /// and coloured. E.g. with 40 characters already logged, "Успешно" plus CRLF selects from 40
    /// for 9 characters.
    /// </summary>
    protected void addLogText(string msg, Color color)
    {
      int start = logBox.TextLength;
      string text = msg + "\r\n";
      logBox.AppendText(text);

      logBox.SelectionStart = start;
      logBox.SelectionLength = text.Length;
      logBox.SelectionColor = color;
    }

    private void openSQLBtn_Click(object sender, EventArgs e)
    {
      string file = gui.showOpenFileDlg("Выберите файл SQL-скрипта", "SQL-файлы|*.sql");
      if (string.IsNullOrEmpty(file))
      {
        return;
      }
      try
      {
        sqlScriptBox.Text = File.ReadAllText(file);
      }
      catch(Exception ex)
      {
        gui.showErrorMessage("Ошибка чтения файла!", ex);
      }
    }

    private void saveSQLBtn_Click(object sender, EventArgs e)
    {
      string file = gui.showSaveFileDlg("Выберите файл SQL-скрипта", "SQL-файлы|*.sql", "script.sql");
      if (string.IsNullOrEmpty(file))
      {
        return;
      }
      try
      {
        File.WriteAllText(file, sqlScriptBox.Text);
        gui.showMessage("Файл успешно сохранен!");
      }
      catch (Exception ex)
      {
        gui.showErrorMessage("Ошибка сохранения файла!", ex);
      }
    }

    /// <summary>
    /// The red warning line is shown only while the ignore-errors toggle is checked.
    /// </summary>
    private void ignoreErrorsBtn_CheckedChanged(object sender, EventArgs e)
    {
      warnLabel2.Visible = ignoreErrorsBtn.Checked;
    }

    private void utilScriptItem_Click(object sender, EventArgs e)
    {
      // The designer gives the fixed item the tag "DBVERSION", which loads a built-in query; every
      // other tag is a file path set by addScriptMenuItems.
      string file = (string)(sender as ToolStripMenuItem).Tag;
      if (file == "DBVERSION")
        sqlScriptBox.Text = "SELECT REF_VALUE FROM REFERENCE\r\nWHERE REF_CATEGORY='SYSTEM' AND REF_KEY='DB_VERSION'";
      else
      {
        sqlScriptBox.Text = File.ReadAllText(file);
      }
    }

    /// <summary>
    /// The button is disabled and the editor locked during the run, then restored. Both runners
    /// wrap their work in catch blocks, so the restore steps at the end are reached.
    /// </summary>
    private void execSQLBtn_Click(object sender, EventArgs e)
    {
      execSQLBtn.Enabled = false;
      sqlScriptBox.ReadOnly = true;
      sqlScriptBox.BackColor = Color.Gainsboro;
      string sql = sqlScriptBox.Text.Trim();
      logBox.Text = "";
      dbGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
      dbGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader;
      // The check is case-insensitive on the trimmed text: "  select * from T" goes to the grid,
      // while text starting with WITH or a comment goes to runUpdateScript.
      if (sql.ToUpper().StartsWith("SELECT"))
      {
        dbGrid.Enabled = true;
        runSelectScript(sql);
      }
      else
      {
        dbGrid.Enabled = false;
        runUpdateScript(sql);
      }
      execSQLBtn.Enabled = true;
      sqlScriptBox.ReadOnly = false;
      sqlScriptBox.BackColor = Color.White;
    }

    /// <summary>
    /// One command object is reused for every statement. Splitting drops empty pieces, e.g. "UPDATE
    /// A SET x=1; DELETE FROM B;" gives "UPDATE A SET x=1" and " DELETE FROM B".
    /// </summary>
    private void runUpdateScript(string sql)
    {
      tabControl1.SelectedIndex = 0;
      DbCommand cmd = null;
      try
      {
        DbConnection conn = CourierEngine.Instance.getDBConnection();
        cmd = conn.CreateCommand();

        addLogText("=======Исполнение скрипта=======", Color.Green);
        RennefenLogger.info("=======Исполнение скрипта=======");
        
        string[] statements = sql.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string stmt in statements)
        {
          cmd.CommandText = stmt;
          logBox.Text += stmt + "\r\n";
          RennefenLogger.info(stmt);
          
          // With errors ignored a failing statement is logged and the script goes on; otherwise
          // the first failing statement throws out of the loop and later statements never run.
          try
          {
            cmd.ExecuteNonQuery();
          }
          catch (Exception ex) when (ignoreErrorsBtn.Checked)
          {
            addLogText("ОШИБКА: " + ex.Message, Color.Red);
            RennefenLogger.error(ex.Message);
          }
        }
        // Also logged when some statements failed while errors were ignored.
        addLogText("Успешно", Color.Green);
        RennefenLogger.info("Успешно");
      }
      catch (Exception e)
      {
        addLogText("ОШИБКА: " + e.Message, Color.Red);
        RennefenLogger.error(e.Message);
        if (!ignoreErrorsBtn.Checked)
        {
          RennefenLogger.warn("Исполнение скрипта прекращено из-за ошибки!");
          GenericArmGUI.getInstance().showMessage("Исполнение скрипта прекращено из-за ошибки!");
        }
      }
      finally
      {
        // Only the command is disposed; the connection belongs to the engine and stays open.
        if (cmd != null) cmd.Dispose();
      }
    }

    /// <summary>
    /// Each run builds a new DataTable with invariant culture from a command created by the
    /// engine's DB adapter and binds it to the grid. On failure the error goes to the log, the log
    /// tab is shown and the grid keeps its previous data source.
    /// </summary>
    private void runSelectScript(string sql)
    {
      try
      {
        DbConnection conn = CourierEngine.Instance.getDBConnection();
        dbGrid.AutoGenerateColumns = true;
        RennefenLogger.info(sql);

        tabControl1.SelectedIndex = 1;
        DbCommand cmd = CourierEngine.Instance.getDBAdapter().createCommand(conn, sql); 
        adapter = CourierEngine.Instance.getDBAdapter().getDbDataAdapter();
        adapter.SelectCommand = cmd;
        table = new DataTable();
        table.Locale = CultureInfo.InvariantCulture;

        adapter.Fill(table);
        dbGrid.DataSource = table;

        dbGrid.Enabled = true;
      }
      catch (Exception e)
      {
        logBox.Text += "ОШИБКА: " + e.Message + "\r\n";
        RennefenLogger.error(e.Message);
        tabControl1.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Removing a new delegate works because delegates compare by target and method. Without this
    /// step the shared connection would keep calling into the closed form.
    /// </summary>
    private void SQLUtilForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      if (CourierEngine.Instance.getDBConnection() is SqlConnection)
      {
        (CourierEngine.Instance.getDBConnection() as SqlConnection).InfoMessage -= new SqlInfoMessageEventHandler(onInfoMsg);
      }
    }

    private void dbStructTree_DoubleClick(object sender, EventArgs e)
    {
      TreeNode node = dbStructTree.SelectedNode;
      if (node == null) return;

      // Table, view and column nodes, recognised by icon index, insert their name at the caret,
      // replacing any selected text; folder and root nodes are ignored.
      if (node.ImageIndex == tableIcon || node.ImageIndex == columnIcon)
      {
        sqlScriptBox.SelectedText = node.Text;
      }
    }

    /// <summary>
    /// Both items start disabled and are enabled only when the selected node carries the table
    /// icon, which covers tables and views.
    /// </summary>
    private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      SELECTToolStripMenuItem.Enabled = false;
      SELECTTOP100ToolStripMenuItem.Enabled = false;
      TreeNode node = dbStructTree.SelectedNode;
      if (node == null) return;

      SELECTToolStripMenuItem.Enabled = (node.ImageIndex == tableIcon);
      SELECTTOP100ToolStripMenuItem.Enabled = (node.ImageIndex == tableIcon);
    }

    /// <summary>
    /// SelectedNode is used without a null check; the Opening handler leaves this item enabled only
    /// while a table or view node is selected.
    /// </summary>
    private void SELECTToolStripMenuItem_Click(object sender, EventArgs e)
    {
      sqlScriptBox.Text = "SELECT * FROM " + dbStructTree.SelectedNode.Text;
    }

    private void dbGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      // Cancelling stops the grid from raising its default error dialog for cell values it cannot
      // format.
      e.Cancel = true;
    }

    private void dbGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
    }

    private void SELECTTOP100ToolStripMenuItem_Click(object sender, EventArgs e)
    {
      sqlScriptBox.Text = "SELECT TOP(100) * FROM " + dbStructTree.SelectedNode.Text;
    }
  }
}
