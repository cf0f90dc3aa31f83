using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.UniformatClasificationReader
{
    /// <summary>
    /// One entry of a classification table (Uniformat, OmniClass, CCS): its code and description, its level
    /// in the hierarchy and the entry above it, and the Revit category it classifies (0 for none).
    /// </summary>
    public class UniformatEntry
    {
        public int ID;
        public string GUID = "";
        public string Code;
        public string Description;
        public int Level;
        public int CategoryId;
        public UniformatEntry Parent;

        /// <summary>
        /// The entries of a table, one a line (code, description, level[, category id[, GUID]], tab separated),
        /// numbered from 1 in their order; the parent of an entry is the last entry before it one level up.
        /// Lines without a code or a level are passed over.
        /// </summary>
        public static List<UniformatEntry> Read(string text)
        {
            var entries = new List<UniformatEntry>();
            var lastOfLevel = new Dictionary<int, UniformatEntry>();
            foreach (string line in text.Split('\n'))
            {
                string[] fields = line.TrimEnd('\r').Split('\t');
                int level;
                if (fields.Length < 3 || fields[0].Trim() == "" || !int.TryParse(fields[2].Trim(), out level))
                    continue;
                var entry = new UniformatEntry { ID = entries.Count + 1, Code = fields[0].Trim(), Description = fields[1].Trim(), Level = level };
                int categoryId;
                if (fields.Length > 3 && int.TryParse(fields[3].Trim(), out categoryId))
                    entry.CategoryId = categoryId;
                if (fields.Length > 4)
                    entry.GUID = fields[4].Trim();
                lastOfLevel.TryGetValue(level - 1, out entry.Parent);
                lastOfLevel[level] = entry;
                entries.Add(entry);
            }
            return entries;
        }

        /// <summary>The entry and the entries above it, from the top level down.</summary>
        public List<UniformatEntry> GetPath()
        {
            var path = new List<UniformatEntry>();
            for (UniformatEntry entry = this; entry != null; entry = entry.Parent)
                path.Insert(0, entry);
            return path;
        }

        public override string ToString()
        {
            return Code + " " + Description;
        }
    }
}
