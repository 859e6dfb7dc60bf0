partial class DeviceMappingForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private AutoSizeListView lvProjectConfigs;
    private System.Windows.Forms.Button btnCancel;
    private AutoSizeListView lvDevices;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeaderClass;
    private System.Windows.Forms.Button btnSave;
    private System.Windows.Forms.Button btnNext;
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.GroupBox gbConfigurations;
    private System.Windows.Forms.GroupBox gbDevices;
    private System.Windows.Forms.ColumnHeader columnHeaderConDef;
    private System.Windows.Forms.Label useNetworkIPLbl;
    private ContextMenuButton accordictrl;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem createNewProjectorToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem createNewTtlDeviceToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem createNewDmxDeviceToolStripMenuItem;
    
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceMappingForm));
        System.Windows.Forms.ColumnHeader ConfigTypeHeader;
        this.lvProjectConfigs = new AutoSizeListView();
        this.columnHeaderClass = new System.Windows.Forms.ColumnHeader();
        this.btnAddAsProjector = new System.Windows.Forms.Button();
        this.lvDevices = new AutoSizeListView();
        this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderConDef = new System.Windows.Forms.ColumnHeader();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnSave = new System.Windows.Forms.Button();
        this.btnDelete = new System.Windows.Forms.Button();
        this.gbConfigurations = new System.Windows.Forms.GroupBox();
        this.accordictrl = new ContextMenuButton();
        this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.createNewProjectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.createNewTtlDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.createNewDmxDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.gbDevices = new System.Windows.Forms.GroupBox();
        this.useNetworkIPLbl = new System.Windows.Forms.Label();
        this.btnNext = new System.Windows.Forms.Button();
        this.btnSendDmxPacket = new System.Windows.Forms.Button();
        ConfigTypeHeader = new System.Windows.Forms.ColumnHeader();
        this.gbConfigurations.SuspendLayout();
        this.contextMenuStrip1.SuspendLayout();
        this.gbDevices.SuspendLayout();
        this.SuspendLayout();
        // 
        // ConfigTypeHeader
        // 
        resources.ApplyResources(ConfigTypeHeader, "ConfigTypeHeader");
        // 
        // lvProjectConfigs
        // 
        this.lvProjectConfigs.AllowDrop = true;
        this.lvProjectConfigs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnHeader2,
        this.columnHeaderClass});
        this.lvProjectConfigs.FullRowSelect = true;
        this.lvProjectConfigs.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
        ((System.Windows.Forms.ListViewGroup)(resources.GetObject("lvProjectConfigs.Groups"))),
        ((System.Windows.Forms.ListViewGroup)(resources.GetObject("lvProjectConfigs.Groups1"))),
        ((System.Windows.Forms.ListViewGroup)(resources.GetObject("lvProjectConfigs.Groups2")))});
        this.lvProjectConfigs.LabelEdit = true;
        resources.ApplyResources(this.lvProjectConfigs, "lvProjectConfigs");
        this.lvProjectConfigs.MultiSelect = false;
        this.lvProjectConfigs.Name = "lvProjectConfigs";
        this.lvProjectConfigs.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.lvProjectConfigs.UseCompatibleStateImageBehavior = false;
        this.lvProjectConfigs.View = System.Windows.Forms.View.Details;
        this.lvProjectConfigs.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView1_AfterLabelEdit);
        this.lvProjectConfigs.SelectedIndexChanged += new System.EventHandler(this.lvProjectConfigs_SelectedIndexChanged);
        this.lvProjectConfigs.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvProjectConfigs_DragDrop);
        this.lvProjectConfigs.DragOver += new System.Windows.Forms.DragEventHandler(this.lvProjectConfigs_DragOver);
        // 
        // columnHeaderClass
        // 
        resources.ApplyResources(this.columnHeaderClass, "columnHeaderClass");
        // 
        // btnAddAsProjector
        // 
        this.btnAddAsProjector.BackColor = System.Drawing.Color.LightSteelBlue;
        resources.ApplyResources(this.btnAddAsProjector, "btnAddAsProjector");
        this.btnAddAsProjector.Name = "btnAddAsProjector";
        this.btnAddAsProjector.UseVisualStyleBackColor = false;
        this.btnAddAsProjector.Click += new System.EventHandler(this.removeDeviceButton_Click);
        // 
        // lvDevices
        // 
        this.lvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        ConfigTypeHeader,
        this.columnHeaderConDef});
        this.lvDevices.FullRowSelect = true;
        this.lvDevices.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
        ((System.Windows.Forms.ListViewGroup)(resources.GetObject("lvDevices.Groups"))),
        ((System.Windows.Forms.ListViewGroup)(resources.GetObject("lvDevices.Groups1"))),
        ((System.Windows.Forms.ListViewGroup)(resources.GetObject("lvDevices.Groups2")))});
        resources.ApplyResources(this.lvDevices, "lvDevices");
        this.lvDevices.MultiSelect = false;
        this.lvDevices.Name = "lvDevices";
        this.lvDevices.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.lvDevices.UseCompatibleStateImageBehavior = false;
        this.lvDevices.View = System.Windows.Forms.View.Details;
        this.lvDevices.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lvDevices_ItemDrag);
        this.lvDevices.SelectedIndexChanged += new System.EventHandler(this.lvDevices_SelectedIndexChanged);
        // 
        // columnHeader2
        // 
        resources.ApplyResources(this.columnHeader2, "columnHeader2");
        // 
        // columnHeaderConDef
        // 
        resources.ApplyResources(this.columnHeaderConDef, "columnHeaderConDef");
        // 
        // btnCancel
        // 
        this.btnCancel.BackColor = System.Drawing.Color.LightSteelBlue;
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        resources.ApplyResources(this.btnCancel, "btnCancel");
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.UseVisualStyleBackColor = false;
        // 
        // btnSave
        // 
        this.btnSave.BackColor = System.Drawing.Color.LightSteelBlue;
        resources.ApplyResources(this.btnSave, "btnSave");
        this.btnSave.Name = "btnSave";
        this.btnSave.UseVisualStyleBackColor = false;
        this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
        // 
        // btnDelete
        // 
        this.btnDelete.BackColor = System.Drawing.Color.LightSteelBlue;
        resources.ApplyResources(this.btnDelete, "btnDelete");
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.UseVisualStyleBackColor = false;
        this.btnDelete.Click += new System.EventHandler(this.deleteButton_Click);
        // 
        // gbConfigurations
        // 
        this.gbConfigurations.Controls.Add(this.accordictrl);
        this.gbConfigurations.Controls.Add(this.lvProjectConfigs);
        this.gbConfigurations.Controls.Add(this.btnDelete);
        resources.ApplyResources(this.gbConfigurations, "gbConfigurations");
        this.gbConfigurations.Name = "gbConfigurations";
        this.gbConfigurations.TabStop = false;
        // 
        // accordictrl
        // 
        resources.ApplyResources(this.accordictrl, "accordictrl");
        this.accordictrl.BackColor = System.Drawing.Color.LightSteelBlue;
        this.accordictrl.ContextMenuStrip = this.contextMenuStrip1;
        this.accordictrl.conMenu = this.contextMenuStrip1;
        this.accordictrl.Name = "accordictrl";
        this.accordictrl.UseVisualStyleBackColor = false;
        // 
        // contextMenuStrip1
        // 
        this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.createNewProjectorToolStripMenuItem,
        this.createNewTtlDeviceToolStripMenuItem,
        this.createNewDmxDeviceToolStripMenuItem});
        this.contextMenuStrip1.Name = "contextMenuStrip1";
        resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
        // 
        // createNewProjectorToolStripMenuItem
        // 
        this.createNewProjectorToolStripMenuItem.Name = "createNewProjectorToolStripMenuItem";
        resources.ApplyResources(this.createNewProjectorToolStripMenuItem, "createNewProjectorToolStripMenuItem");
        this.createNewProjectorToolStripMenuItem.Click += new System.EventHandler(this.onAddProjectorClick);
        // 
        // createNewTtlDeviceToolStripMenuItem
        // 
        this.createNewTtlDeviceToolStripMenuItem.Name = "createNewTtlDeviceToolStripMenuItem";
        resources.ApplyResources(this.createNewTtlDeviceToolStripMenuItem, "createNewTtlDeviceToolStripMenuItem");
        this.createNewTtlDeviceToolStripMenuItem.Click += new System.EventHandler(this.onAddTtlClick);
        // 
        // createNewDmxDeviceToolStripMenuItem
        // 
        this.createNewDmxDeviceToolStripMenuItem.Name = "createNewDmxDeviceToolStripMenuItem";
        resources.ApplyResources(this.createNewDmxDeviceToolStripMenuItem, "createNewDmxDeviceToolStripMenuItem");
        this.createNewDmxDeviceToolStripMenuItem.Click += new System.EventHandler(this.onAddDmxClick);
        // 
        // gbDevices
        // 
        this.gbDevices.Controls.Add(this.btnNext);
        this.gbDevices.Controls.Add(this.btnAddAsProjector);
        this.gbDevices.Controls.Add(this.lvDevices);
        resources.ApplyResources(this.gbDevices, "gbDevices");
        this.gbDevices.Name = "gbDevices";
        this.gbDevices.TabStop = false;
        // 
        // useNetworkIPLbl
        // 
        resources.ApplyResources(this.useNetworkIPLbl, "useNetworkIPLbl");
        this.useNetworkIPLbl.Name = "useNetworkIPLbl";
        // 
        // btnNext
        // 
        this.btnNext.BackColor = System.Drawing.Color.LightSteelBlue;
        resources.ApplyResources(this.btnNext, "btnNext");
        this.btnNext.Name = "btnNext";
        this.btnNext.UseVisualStyleBackColor = false;
        this.btnNext.Click += new System.EventHandler(this.button1_Click_1);
        // 
        // btnSendDmxPacket
        // 
        this.btnSendDmxPacket.BackColor = System.Drawing.Color.LightSteelBlue;
        resources.ApplyResources(this.btnSendDmxPacket, "btnSendDmxPacket");
        this.btnSendDmxPacket.Name = "btnSendDmxPacket";
        this.btnSendDmxPacket.UseVisualStyleBackColor = false;
        this.btnSendDmxPacket.Click += new System.EventHandler(this.onSendDmxPacketClick);
        // 
        // OptionsWindow
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.Controls.Add(this.btnSendDmxPacket);
        this.Controls.Add(this.useNetworkIPLbl);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.gbDevices);
        this.Controls.Add(this.gbConfigurations);
        this.Controls.Add(this.btnSave);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OptionsWindow";
        this.ShowInTaskbar = false;
        this.gbConfigurations.ResumeLayout(false);
        this.gbConfigurations.PerformLayout();
        this.contextMenuStrip1.ResumeLayout(false);
        this.gbDevices.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button btnAddAsProjector;
    private System.Windows.Forms.Button btnSendDmxPacket;
}
