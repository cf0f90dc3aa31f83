/*
 * Collects the definition of a new shared parameter and the place where it is to be defined, and
 * keeps that place for the next time. The constructor fills the name list from the given
 * parameters, the discipline list from the dictionary's keys and the group list from every
 * built-in group, then loads the stored settings into the file controls. Picking one of the listed
 * names copies that parameter's type, group and binding into the other controls. OK checks the
 * typed name, builds ParameterForCreation and Settings, writes the settings and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    /// <summary>
    /// Asks for a shared parameter: its name (picking one of the document's parameters takes over its type and
    /// binding), discipline and type, group, instance or type binding, and the file it is defined in: the
    /// add-in's general file, or a file and group of the user's. The file choice is kept in the settings. On OK
    /// ParameterForCreation and Settings hold the answer.
    /// </summary>
    public partial class FormAddSharedParameter : Form
    {
        /// <summary>Where the parameter is defined: the general file, or File under Group.</summary>
        public class CreateSharedParametersSettings
        {
            public bool UseGeneral = true;
            public string File = "";
            public string Group = "";
        }

        class Item<T>
        {
            public Item(T value, string text) { Value = value; Text = text; }
            public T Value { get; }
            public string Text { get; }
            public override string ToString() { return Text; }
        }

        readonly List<SharedParameterInfo> _existingParameters;
        readonly Dictionary<UnitGroup, List<ParameterType>> _parameterTypesByUnitGroup;

        public ParameterInfo ParameterForCreation { get; private set; }
        public CreateSharedParametersSettings Settings { get; private set; }

        public FormAddSharedParameter(Document document, List<SharedParameterInfo> existingParameters, Dictionary<UnitGroup, List<ParameterType>> parameterTypesByUnitGroup)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            _existingParameters = existingParameters ?? new List<SharedParameterInfo>();
            _parameterTypesByUnitGroup = parameterTypesByUnitGroup;

            // Names are listed once each and sorted, but the box stays editable, so a new name can
            // be typed as well.
            comboBoxName.Items.AddRange(_existingParameters.Select(p => p.ParameterDefinition.Name).Distinct().OrderBy(n => n).ToArray());
            comboBoxDiscipline.Items.AddRange(parameterTypesByUnitGroup.Keys.Cast<object>().ToArray());
            // The dictionary needs at least one key, since SelectedIndex 0 on an empty list throws
            // ArgumentOutOfRangeException.
            comboBoxDiscipline.SelectedIndex = 0;
            foreach (BuiltInParameterGroup group in Enum.GetValues(typeof(BuiltInParameterGroup)))
                comboBoxGroup.Items.Add(new Item<BuiltInParameterGroup>(group, LabelUtils.GetLabelFor(group)));
            SelectItem(comboBoxGroup, BuiltInParameterGroup.PG_DATA);
            radioButtonInstance.Checked = true;

            Settings = ApplicationData.DeserializeXml(typeof(CreateSharedParametersSettings), GlobalConstantsBid.File_CreateSharedParametersOptionsFile) as CreateSharedParametersSettings
                ?? new CreateSharedParametersSettings();
            checkBoxUseGeneral.Checked = Settings.UseGeneral;
            textBoxFile.Text = Settings.File;
            textBoxGroup.Text = Settings.Group;
            // Called directly because CheckedChanged is not raised when the stored value equals
            // the box's current state, and the file controls would then keep the wrong Enabled
            // state.
            checkBoxUseGeneral_CheckedChanged(null, EventArgs.Empty);
        }

        static void SelectItem<T>(ComboBox comboBox, T value)
        {
            // FirstOrDefault gives null when no item has the value, which leaves the box with no
            // selection; every item must be an Item<T> for the cast.
            comboBox.SelectedItem = comboBox.Items.Cast<Item<T>>().FirstOrDefault(i => i.Value.Equals(value));
        }

        void comboBoxDiscipline_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxType.Items.Clear();
            // The type list is rebuilt from scratch for each discipline and its first type is
            // selected, so the list needs at least one entry.
            foreach (ParameterType type in _parameterTypesByUnitGroup[(UnitGroup)comboBoxDiscipline.SelectedItem])
                comboBoxType.Items.Add(new Item<ParameterType>(type, LabelUtils.GetLabelFor(type)));
            comboBoxType.SelectedIndex = 0;
        }

        // An existing parameter keeps its type and binding, so that it is only bound to more categories.
        void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Matches the first parameter with the chosen name; a typed name that is not in the
            // list leaves the controls unchanged.
            SharedParameterInfo existing = _existingParameters.FirstOrDefault(p => p.ParameterDefinition.Name == (string)comboBoxName.SelectedItem);
            if (existing == null)
                return;
            ParameterType type = existing.ParameterDefinition.ParameterType;
            // FirstOrDefault gives the default pair when no list holds the type, so the discipline
            // is then the key type's default value.
            UnitGroup discipline = _parameterTypesByUnitGroup.FirstOrDefault(g => g.Value.Contains(type)).Key;
            // The discipline is set before the type because comboBoxType only holds the items that
            // comboBoxDiscipline_SelectedIndexChanged put there for one discipline.
            comboBoxDiscipline.SelectedItem = discipline;
            SelectItem(comboBoxType, type);
            SelectItem(comboBoxGroup, existing.ParameterDefinition.ParameterGroup);
            radioButtonInstance.Checked = existing.isInstance;
            radioButtonType.Checked = !existing.isInstance;
        }

        void checkBoxUseGeneral_CheckedChanged(object sender, EventArgs e)
        {
            textBoxFile.Enabled = buttonBrowse.Enabled = textBoxGroup.Enabled = !checkBoxUseGeneral.Checked;
        }

        void buttonBrowse_Click(object sender, EventArgs e)
        {
            // An empty result, such as a cancelled dialog, keeps the current text.
            string file = BrowseUtilities.BrowseForFilePath(textBoxFile.Text, GlobalConstantsBid.Filter_TXT, false, true);
            if (!string.IsNullOrEmpty(file))
                textBoxFile.Text = file;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            string name = comboBoxName.Text.Trim();
            // An empty name, or one containing any of the invalid symbols, shows a message and
            // leaves the form open with nothing stored.
            if (name == "" || GlobalConstantsBid.Invalid_Name_Symbols.Any(name.Contains))
            {
                MessageBoxUtilities.ShowMessage("messageValueNotValid");
                return;
            }
            ParameterForCreation = new ParameterInfo
            {
                Name = name,
                ParameterType = ((Item<ParameterType>)comboBoxType.SelectedItem).Value,
                ParameterGroup = ((Item<BuiltInParameterGroup>)comboBoxGroup.SelectedItem).Value,
                Instance = radioButtonInstance.Checked
            };
            // The settings are replaced and saved only on OK, with the file and group trimmed;
            // closing any other way keeps the ones loaded at start.
            Settings = new CreateSharedParametersSettings { UseGeneral = checkBoxUseGeneral.Checked, File = textBoxFile.Text.Trim(), Group = textBoxGroup.Text.Trim() };
            ApplicationData.SerializeXml(Settings, GlobalConstantsBid.File_CreateSharedParametersOptionsFile);
            // DialogResult is set before Close so that ShowDialog returns OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
