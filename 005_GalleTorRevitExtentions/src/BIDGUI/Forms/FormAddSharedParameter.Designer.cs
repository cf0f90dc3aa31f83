namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    partial class FormAddSharedParameter
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelParameterName = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelDiscipline = new System.Windows.Forms.Label();
            this.comboBoxDiscipline = new System.Windows.Forms.ComboBox();
            this.labelParameterType = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.labelParameterGroup = new System.Windows.Forms.Label();
            this.comboBoxGroup = new System.Windows.Forms.ComboBox();
            this.radioButtonInstance = new System.Windows.Forms.RadioButton();
            this.radioButtonType = new System.Windows.Forms.RadioButton();
            this.checkBoxUseGeneral = new System.Windows.Forms.CheckBox();
            this.labelFile = new System.Windows.Forms.Label();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelGroup = new System.Windows.Forms.Label();
            this.textBoxGroup = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelParameterName
            // 
            this.labelParameterName.AutoSize = true;
            this.labelParameterName.Location = new System.Drawing.Point(12, 15);
            this.labelParameterName.Name = "labelParameterName";
            this.labelParameterName.TabIndex = 0;
            this.labelParameterName.Text = "Name:";
            // 
            // comboBoxName
            // 
            this.comboBoxName.Location = new System.Drawing.Point(160, 12);
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(270, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelDiscipline
            // 
            this.labelDiscipline.AutoSize = true;
            this.labelDiscipline.Location = new System.Drawing.Point(12, 42);
            this.labelDiscipline.Name = "labelDiscipline";
            this.labelDiscipline.TabIndex = 2;
            this.labelDiscipline.Text = "Discipline:";
            // 
            // comboBoxDiscipline
            // 
            this.comboBoxDiscipline.Location = new System.Drawing.Point(160, 39);
            this.comboBoxDiscipline.Name = "comboBoxDiscipline";
            this.comboBoxDiscipline.Size = new System.Drawing.Size(270, 21);
            this.comboBoxDiscipline.TabIndex = 3;
            this.comboBoxDiscipline.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDiscipline.SelectedIndexChanged += new System.EventHandler(this.comboBoxDiscipline_SelectedIndexChanged);
            // 
            // labelParameterType
            // 
            this.labelParameterType.AutoSize = true;
            this.labelParameterType.Location = new System.Drawing.Point(12, 69);
            this.labelParameterType.Name = "labelParameterType";
            this.labelParameterType.TabIndex = 4;
            this.labelParameterType.Text = "Type of parameter:";
            // 
            // comboBoxType
            // 
            this.comboBoxType.Location = new System.Drawing.Point(160, 66);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(270, 21);
            this.comboBoxType.TabIndex = 5;
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // labelParameterGroup
            // 
            this.labelParameterGroup.AutoSize = true;
            this.labelParameterGroup.Location = new System.Drawing.Point(12, 96);
            this.labelParameterGroup.Name = "labelParameterGroup";
            this.labelParameterGroup.TabIndex = 6;
            this.labelParameterGroup.Text = "Group parameter under:";
            // 
            // comboBoxGroup
            // 
            this.comboBoxGroup.Location = new System.Drawing.Point(160, 93);
            this.comboBoxGroup.Name = "comboBoxGroup";
            this.comboBoxGroup.Size = new System.Drawing.Size(270, 21);
            this.comboBoxGroup.TabIndex = 7;
            this.comboBoxGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // radioButtonInstance
            // 
            this.radioButtonInstance.Location = new System.Drawing.Point(160, 122);
            this.radioButtonInstance.Name = "radioButtonInstance";
            this.radioButtonInstance.Size = new System.Drawing.Size(85, 17);
            this.radioButtonInstance.TabIndex = 8;
            this.radioButtonInstance.Text = "Instance";
            this.radioButtonInstance.UseVisualStyleBackColor = true;
            // 
            // radioButtonType
            // 
            this.radioButtonType.Location = new System.Drawing.Point(250, 122);
            this.radioButtonType.Name = "radioButtonType";
            this.radioButtonType.Size = new System.Drawing.Size(85, 17);
            this.radioButtonType.TabIndex = 9;
            this.radioButtonType.Text = "Type";
            this.radioButtonType.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseGeneral
            // 
            this.checkBoxUseGeneral.Location = new System.Drawing.Point(12, 152);
            this.checkBoxUseGeneral.Name = "checkBoxUseGeneral";
            this.checkBoxUseGeneral.Size = new System.Drawing.Size(418, 17);
            this.checkBoxUseGeneral.TabIndex = 10;
            this.checkBoxUseGeneral.Text = "Use the general shared parameter file";
            this.checkBoxUseGeneral.UseVisualStyleBackColor = true;
            this.checkBoxUseGeneral.CheckedChanged += new System.EventHandler(this.checkBoxUseGeneral_CheckedChanged);
            // 
            // labelFile
            // 
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(12, 180);
            this.labelFile.Name = "labelFile";
            this.labelFile.TabIndex = 11;
            this.labelFile.Text = "File:";
            // 
            // textBoxFile
            // 
            this.textBoxFile.Location = new System.Drawing.Point(160, 177);
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.Size = new System.Drawing.Size(238, 20);
            this.textBoxFile.TabIndex = 12;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(404, 176);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(26, 23);
            this.buttonBrowse.TabIndex = 13;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelGroup
            // 
            this.labelGroup.AutoSize = true;
            this.labelGroup.Location = new System.Drawing.Point(12, 207);
            this.labelGroup.Name = "labelGroup";
            this.labelGroup.TabIndex = 14;
            this.labelGroup.Text = "Group:";
            // 
            // textBoxGroup
            // 
            this.textBoxGroup.Location = new System.Drawing.Point(160, 204);
            this.textBoxGroup.Name = "textBoxGroup";
            this.textBoxGroup.Size = new System.Drawing.Size(270, 20);
            this.textBoxGroup.TabIndex = 15;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(274, 240);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(355, 240);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // FormAddSharedParameter
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(442, 275);
            this.Controls.Add(this.labelParameterName);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelDiscipline);
            this.Controls.Add(this.comboBoxDiscipline);
            this.Controls.Add(this.labelParameterType);
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.labelParameterGroup);
            this.Controls.Add(this.comboBoxGroup);
            this.Controls.Add(this.radioButtonInstance);
            this.Controls.Add(this.radioButtonType);
            this.Controls.Add(this.checkBoxUseGeneral);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.textBoxFile);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelGroup);
            this.Controls.Add(this.textBoxGroup);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddSharedParameter";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Shared Parameter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelParameterName;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelDiscipline;
        private System.Windows.Forms.ComboBox comboBoxDiscipline;
        private System.Windows.Forms.Label labelParameterType;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.Label labelParameterGroup;
        private System.Windows.Forms.ComboBox comboBoxGroup;
        private System.Windows.Forms.RadioButton radioButtonInstance;
        private System.Windows.Forms.RadioButton radioButtonType;
        private System.Windows.Forms.CheckBox checkBoxUseGeneral;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.TextBox textBoxFile;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelGroup;
        private System.Windows.Forms.TextBox textBoxGroup;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
