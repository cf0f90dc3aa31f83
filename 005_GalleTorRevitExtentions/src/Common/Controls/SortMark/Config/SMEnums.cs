/*
 * Maps parameter IDs to enum code tables. When built from a config with EnableEnums set, it
 * registers new material-type and structural-usage tables under the IDs of the two predefined
 * parameters. Otherwise it stays empty.
 */
using System;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    [Serializable]
    public class SMEnums:SerializableDictionary<SMParameterId, SMEnum>
    {
        public SMEnums() { }

        public SMEnums(SMConfig config)
            : this()
        {
            if (config.EnableEnums)
            {
                this[config.PredefinedParameters.ParameterStructuralMaterialType.ID()] = new SMEnumStructuralMaterialType();
                this[config.PredefinedParameters.ParameterStructuralUsage.ID()] = new SMEnumStructuralUsage();
            }

        }

    }
}
