using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    partial class ChangeCopingDistanceForm
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            TableLayoutPanel1 = new TableLayoutPanel();
            buttonOK = new Button();
            buttonOK.Click += new System.EventHandler(OK_Button_Click);
            buttonCancel = new Button();
            buttonCancel.Click += new System.EventHandler(Cancel_Button_Click);
            TextBoxCopingDistanceTo = new TextBox();
            TextBoxCopingDistanceTo.Leave += new System.EventHandler(TextBoxCopingDistanceTo_Leave);
            labelCopingDistanceTo = new Label();
            labelCopingDistance = new Label();
            TextBoxCopingDistanceFrom = new TextBox();
            TextBoxCopingDistanceFrom.Leave += new System.EventHandler(TextBoxCopingDistanceFrom_Leave);
            checkBoxAll = new CheckBox();
            checkBoxAll.CheckedChanged += new System.EventHandler(CheckBoxAll_CheckedChanged);
            groupBoxChangeScope = new GroupBox();
            radioButtonInAllProject = new RadioButton();
            radioButtonInSelectedElements = new RadioButton();
            groupBoxChangeCopingDistance = new GroupBox();
            TableLayoutPanel1.SuspendLayout();
            groupBoxChangeScope.SuspendLayout();
            groupBoxChangeCopingDistance.SuspendLayout();
            SuspendLayout();
            //
            //TableLayoutPanel1
            //
            TableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.0f));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.0f));
            TableLayoutPanel1.Controls.Add(buttonOK, 0, 0);
            TableLayoutPanel1.Controls.Add(buttonCancel, 1, 0);
            TableLayoutPanel1.Location = new System.Drawing.Point(140, 229);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50.0f));
            TableLayoutPanel1.Size = new System.Drawing.Size(146, 29);
            TableLayoutPanel1.TabIndex = 0;
            //
            //buttonOK
            //
            buttonOK.Anchor = AnchorStyles.None;
            buttonOK.Location = new System.Drawing.Point(3, 3);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(67, 23);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            //
            //buttonCancel
            //
            buttonCancel.Anchor = AnchorStyles.None;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(76, 3);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(67, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            //
            //TextBoxCopingDistanceTo
            //
            TextBoxCopingDistanceTo.Location = new System.Drawing.Point(118, 54);
            TextBoxCopingDistanceTo.Name = "TextBoxCopingDistanceTo";
            TextBoxCopingDistanceTo.Size = new System.Drawing.Size(45, 20);
            TextBoxCopingDistanceTo.TabIndex = 43;
            TextBoxCopingDistanceTo.Text = "000.00";
            TextBoxCopingDistanceTo.TextAlign = HorizontalAlignment.Right;
            //
            //labelCopingDistanceTo
            //
            labelCopingDistanceTo.AutoSize = true;
            labelCopingDistanceTo.Location = new System.Drawing.Point(6, 57);
            labelCopingDistanceTo.Margin = new Padding(3, 0, 10, 0);
            labelCopingDistanceTo.Name = "labelCopingDistanceTo";
            labelCopingDistanceTo.Size = new System.Drawing.Size(16, 13);
            labelCopingDistanceTo.TabIndex = 44;
            labelCopingDistanceTo.Text = "to";
            //
            //labelCopingDistance
            //
            labelCopingDistance.AutoSize = true;
            labelCopingDistance.Location = new System.Drawing.Point(6, 29);
            labelCopingDistance.Margin = new Padding(3, 0, 10, 0);
            labelCopingDistance.Name = "labelCopingDistance";
            labelCopingDistance.Size = new System.Drawing.Size(27, 13);
            labelCopingDistance.TabIndex = 44;
            labelCopingDistance.Text = "from";
            //
            //TextBoxCopingDistanceFrom
            //
            TextBoxCopingDistanceFrom.Location = new System.Drawing.Point(118, 26);
            TextBoxCopingDistanceFrom.Name = "TextBoxCopingDistanceFrom";
            TextBoxCopingDistanceFrom.Size = new System.Drawing.Size(45, 20);
            TextBoxCopingDistanceFrom.TabIndex = 43;
            TextBoxCopingDistanceFrom.Text = "000.00";
            TextBoxCopingDistanceFrom.TextAlign = HorizontalAlignment.Right;
            //
            //checkBoxAll
            //
            checkBoxAll.AutoSize = true;
            checkBoxAll.Location = new System.Drawing.Point(178, 28);
            checkBoxAll.Name = "checkBoxAll";
            checkBoxAll.Size = new System.Drawing.Size(85, 17);
            checkBoxAll.TabIndex = 46;
            checkBoxAll.Text = "All distances";
            checkBoxAll.UseVisualStyleBackColor = true;
            //
            //groupBoxChangeScope
            //
            groupBoxChangeScope.Controls.Add(radioButtonInAllProject);
            groupBoxChangeScope.Controls.Add(radioButtonInSelectedElements);
            groupBoxChangeScope.Location = new System.Drawing.Point(12, 12);
            groupBoxChangeScope.Name = "groupBoxChangeScope";
            groupBoxChangeScope.Size = new System.Drawing.Size(274, 82);
            groupBoxChangeScope.TabIndex = 47;
            groupBoxChangeScope.TabStop = false;
            groupBoxChangeScope.Text = "Defined ";
            //
            //radioButtonInAllProject
            //
            radioButtonInAllProject.AutoSize = true;
            radioButtonInAllProject.Location = new System.Drawing.Point(6, 47);
            radioButtonInAllProject.Name = "radioButtonInAllProject";
            radioButtonInAllProject.Size = new System.Drawing.Size(81, 17);
            radioButtonInAllProject.TabIndex = 0;
            radioButtonInAllProject.TabStop = true;
            radioButtonInAllProject.Text = "in all project";
            radioButtonInAllProject.UseVisualStyleBackColor = true;
            //
            //radioButtonInSelectedElements
            //
            radioButtonInSelectedElements.AutoSize = true;
            radioButtonInSelectedElements.Location = new System.Drawing.Point(7, 24);
            radioButtonInSelectedElements.Name = "radioButtonInSelectedElements";
            radioButtonInSelectedElements.Size = new System.Drawing.Size(121, 17);
            radioButtonInSelectedElements.TabIndex = 0;
            radioButtonInSelectedElements.TabStop = true;
            radioButtonInSelectedElements.Text = "in selected elements";
            radioButtonInSelectedElements.UseVisualStyleBackColor = true;
            //
            //groupBoxChangeCopingDistance
            //
            groupBoxChangeCopingDistance.Controls.Add(labelCopingDistance);
            groupBoxChangeCopingDistance.Controls.Add(labelCopingDistanceTo);
            groupBoxChangeCopingDistance.Controls.Add(checkBoxAll);
            groupBoxChangeCopingDistance.Controls.Add(TextBoxCopingDistanceTo);
            groupBoxChangeCopingDistance.Controls.Add(TextBoxCopingDistanceFrom);
            groupBoxChangeCopingDistance.Location = new System.Drawing.Point(12, 100);
            groupBoxChangeCopingDistance.Name = "groupBoxChangeCopingDistance";
            groupBoxChangeCopingDistance.Size = new System.Drawing.Size(274, 100);
            groupBoxChangeCopingDistance.TabIndex = 48;
            groupBoxChangeCopingDistance.TabStop = false;
            groupBoxChangeCopingDistance.Text = "Change coping distance";
            //
            //ChangeCopingDistanceForm
            //
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(298, 270);
            Controls.Add(groupBoxChangeCopingDistance);
            Controls.Add(groupBoxChangeScope);
            Controls.Add(TableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChangeCopingDistanceForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Change Coping Distance";
            Load += new System.EventHandler(ChangeCopingDistance_Load);
            TableLayoutPanel1.ResumeLayout(false);
            groupBoxChangeScope.ResumeLayout(false);
            groupBoxChangeScope.PerformLayout();
            groupBoxChangeCopingDistance.ResumeLayout(false);
            groupBoxChangeCopingDistance.PerformLayout();
            ResumeLayout(false);
        }

        internal TableLayoutPanel TableLayoutPanel1;
        internal Button buttonOK;
        internal Button buttonCancel;
        internal TextBox TextBoxCopingDistanceTo;
        internal Label labelCopingDistanceTo;
        internal Label labelCopingDistance;
        internal TextBox TextBoxCopingDistanceFrom;
        internal CheckBox checkBoxAll;
        private GroupBox groupBoxChangeScope;
        private RadioButton radioButtonInAllProject;
        private RadioButton radioButtonInSelectedElements;
        private GroupBox groupBoxChangeCopingDistance;
    }
}
