namespace GalleTor.Revit.Extentions.ElementsFilter
{
    partial class FormElementFiltering
    {
        System.Windows.Forms.SplitContainer splitContainer;
        System.Windows.Forms.CheckedListBox checkedListBoxCategories;
        Forms.ElementFilterControl elementFilterControl;
        System.Windows.Forms.TreeView treeViewGroups;
        System.Windows.Forms.TreeNode rootNode;
        System.Windows.Forms.FlowLayoutPanel flowLayoutPanelFile;
        public System.Windows.Forms.Button buttonSaveFile;
        public System.Windows.Forms.Button buttonLoadFile;

        void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.checkedListBoxCategories = new System.Windows.Forms.CheckedListBox();
            this.elementFilterControl = new Forms.ElementFilterControl();
            this.treeViewGroups = new System.Windows.Forms.TreeView();
            this.rootNode = new System.Windows.Forms.TreeNode();
            this.flowLayoutPanelFile = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonSaveFile = new System.Windows.Forms.Button();
            this.buttonLoadFile = new System.Windows.Forms.Button();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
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
            // splitContainer
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Panel1.Controls.Add(this.checkedListBoxCategories);
            this.splitContainer.Panel1.Controls.Add(this.elementFilterControl);
            this.splitContainer.Panel2.Controls.Add(this.treeViewGroups);
            // FormElementFiltering
            this.ClientSize = new System.Drawing.Size(620, 640);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.flowLayoutPanelFile);
            this.splitContainer.SplitterDistance = 240;
            this.Name = "FormElementFiltering";
            this.Text = "Element Filter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
