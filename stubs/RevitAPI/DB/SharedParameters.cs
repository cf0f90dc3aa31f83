// Stand-in for the Revit API (DefinitionFile, DefinitionGroup(s), Definitions, ExternalDefinition):
// shared parameters read from and written to a shared-parameter file in Revit's text format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ParameterType type, Guid guid, DefinitionGroup owner)
        {
            Name = name; ParameterType = type; GUID = guid; OwnerGroup = owner;
        }

        public Guid GUID { get; }
        public DefinitionGroup OwnerGroup { get; }
        public bool Visible { get; internal set; } = true;
        public string Description { get; internal set; } = "";
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }
        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public Guid GUID { get; set; } = Guid.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public string Description { get; set; } = "";
    }

    public class Definitions : IEnumerable<Definition>
    {
        readonly DefinitionGroup group;
        internal readonly List<ExternalDefinition> items = new List<ExternalDefinition>();
        internal Definitions(DefinitionGroup group) { this.group = group; }

        public int Size => items.Count;
        public Definition this[string name] => items.FirstOrDefault(d => d.Name == name);
        public bool Contains(Definition definition) => items.Contains(definition);

        public Definition Create(ExternalDefinitionCreationOptions option)
        {
            if (this[option.Name] != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A definition named " + option.Name + " already exists in the group.");
            var d = new ExternalDefinition(option.Name, option.Type, option.GUID == Guid.Empty ? Guid.NewGuid() : option.GUID, group)
            {
                Visible = option.Visible, Description = option.Description ?? ""
            };
            items.Add(d);
            group.file.Write();
            return d;
        }

        public IEnumerator<Definition> GetEnumerator() => items.Cast<Definition>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal readonly DefinitionFile file;
        internal readonly int id;
        internal DefinitionGroup(DefinitionFile file, int id, string name) { this.file = file; this.id = id; Name = name; Definitions = new Definitions(this); }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        readonly DefinitionFile file;
        internal readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }

        public int Size => items.Count;
        public DefinitionGroup this[string name] => items.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            if (this[name] != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A group named " + name + " already exists.");
            var g = new DefinitionGroup(file, items.Count == 0 ? 1 : items.Max(i => i.id) + 1, name);
            items.Add(g);
            file.Write();
            return g;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionFile
    {
        // Data type keywords of the shared-parameter file for the parameter types in use.
        static readonly Dictionary<ParameterType, string> keywords = new Dictionary<ParameterType, string>
        {
            { ParameterType.Text, "TEXT" }, { ParameterType.Integer, "INTEGER" }, { ParameterType.Number, "NUMBER" },
            { ParameterType.Length, "LENGTH" }, { ParameterType.Area, "AREA" }, { ParameterType.Volume, "VOLUME" },
            { ParameterType.Angle, "ANGLE" }, { ParameterType.YesNo, "YESNO" }, { ParameterType.Currency, "CURRENCY" },
            { ParameterType.Mass, "MASS" }, { ParameterType.URL, "URL" }, { ParameterType.Material, "MATERIAL" },
            { ParameterType.HVACAirflow, "HVAC_AIR_FLOW" }, { ParameterType.HVACPressure, "HVAC_PRESSURE" },
            { ParameterType.HVACPower, "HVAC_POWER" }, { ParameterType.PipeSize, "PIPE_SIZE" },
            { ParameterType.PipingFlow, "PIPING_FLOW" }, { ParameterType.PipingPressure, "PIPING_PRESSURE" },
            { ParameterType.ElectricalCurrent, "ELECTRICAL_CURRENT" }, { ParameterType.ElectricalPower, "ELECTRICAL_POWER" },
            { ParameterType.HVACDuctSize, "HVAC_DUCT_SIZE" },
        };

        DefinitionFile(string filename) { Filename = filename; Groups = new DefinitionGroups(this); }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        internal static DefinitionFile Open(string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                return null;
            var file = new DefinitionFile(filename);
            foreach (var line in File.ReadAllLines(filename).Select(l => l.Split('\t')))
            {
                // a group or parameter line cut short makes the file unreadable, as Revit finds it
                if ((line[0] == "GROUP" && line.Length < 3) || (line[0] == "PARAM" && line.Length < 6))
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The shared parameter file is not valid: " + string.Join(" ", line));
                if (line[0] == "GROUP")
                    file.Groups.items.Add(new DefinitionGroup(file, int.Parse(line[1]), line[2]));
                else if (line[0] == "PARAM")
                {
                    var group = file.Groups.items.FirstOrDefault(g => g.id.ToString() == line[5]);
                    var type = keywords.FirstOrDefault(k => k.Value == line[3]).Key;
                    if (group == null || type == ParameterType.Invalid)
                        throw new Autodesk.Revit.Exceptions.InvalidOperationException("The shared parameter file is not valid: " + string.Join(" ", line));
                    group.Definitions.items.Add(new ExternalDefinition(line[2], type, Guid.Parse(line[1]), group)
                    {
                        Visible = line.Length < 7 || line[6] == "1", Description = line.Length > 7 ? line[7] : ""
                    });
                }
            }
            return file;
        }

        internal void Write()
        {
            var lines = new List<string>
            {
                "# This is a Revit shared parameter file.", "# Do not edit manually.",
                "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME"
            };
            lines.AddRange(Groups.items.Select(g => "GROUP\t" + g.id + "\t" + g.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            foreach (var g in Groups.items)
                lines.AddRange(g.Definitions.items.Select(d => string.Join("\t", "PARAM", d.GUID.ToString(), d.Name, keywords[d.ParameterType], "",
                    g.id.ToString(), d.Visible ? "1" : "0", d.Description, "1")));
            File.WriteAllLines(Filename, lines);
        }
    }
}
