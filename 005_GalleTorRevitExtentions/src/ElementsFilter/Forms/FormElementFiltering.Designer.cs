namespace GalleTor.Revit.Extentions.ElementsFilter
{
    partial class FormElementFiltering
    {
        System.Windows.Forms.Panel panelLeft;
        System.Windows.Forms.CheckedListBox checkedListBoxCategories;
        Forms.ElementFilterControl elementFilterControl;
        System.Windows.Forms.TreeView treeViewGroups;
        System.Windows.Forms.TreeNode rootNode;
        System.Windows.Forms.FlowLayoutPanel flowLayoutPanelFile;
        public System.Windows.Forms.Button buttonSaveFile;
        public System.Windows.Forms.Button buttonLoadFile;

        void InitializeComponent()
        {
            this.panelLeft = new System.Windows.Forms.Panel();
            this.checkedListBoxCategories = new System.Windows.Forms.CheckedListBox();
            this.elementFilterControl = new Forms.ElementFilterControl();
            this.treeViewGroups = new System.Windows.Forms.TreeView();
            this.rootNode = new System.Windows.Forms.TreeNode();
            this.flowLayoutPanelFile = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonSaveFile = new System.Windows.Forms.Button();
            this.buttonLoadFile = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // checkedListBoxCategories
            this.checkedListBoxCategories.Name = "checkedListBoxCategories";
            this.checkedListBoxCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxCategories.CheckOnClick = true;
            this.checkedListBoxCategories.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxCategories_ItemCheck);
            // elementFilterControl
            this.elementFilterControl.Name = "elementFilterControl";
            this.elementFilterControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.elementFilterControl.SelectionChanged += new System.EventHandler(this.elementFilterControl_SelectionChanged);
            this.elementFilterControl.OkClicked += new System.EventHandler(this.elementFilterControl_OkClicked);
            this.elementFilterControl.CancelClicked += new System.EventHandler(this.elementFilterControl_CancelClicked);
            // treeViewGroups
            this.rootNode.Name = "rootNode";
            this.treeViewGroups.Name = "treeViewGroups";
            this.treeViewGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewGroups.HideSelection = false;
            this.treeViewGroups.Nodes.Add(this.rootNode);
            // buttonSaveFile, buttonLoadFile
            this.buttonSaveFile.Name = "buttonSaveFile";
            this.buttonSaveFile.Text = "Save...";
            this.buttonSaveFile.Click += new System.EventHandler(this.buttonSaveFile_Click);
            this.buttonLoadFile.Name = "buttonLoadFile";
            this.buttonLoadFile.Text = "Load...";
            this.buttonLoadFile.Click += new System.EventHandler(this.buttonLoadFile_Click);
            this.flowLayoutPanelFile.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanelFile.AutoSize = true;
            this.flowLayoutPanelFile.Controls.Add(this.buttonSaveFile);
            this.flowLayoutPanelFile.Controls.Add(this.buttonLoadFile);
            // panelLeft
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Width = 240;
            this.panelLeft.Controls.Add(this.checkedListBoxCategories);
            this.panelLeft.Controls.Add(this.elementFilterControl);
            // FormElementFiltering
            this.ClientSize = new System.Drawing.Size(620, 640);
            this.Controls.Add(this.treeViewGroups);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.flowLayoutPanelFile);
            this.Name = "FormElementFiltering";
            this.Text = "Element Filter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
