using System.ComponentModel;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    /// <summary>The shape of an opening.</summary>
    public enum OpeningShape
    {
        [Description("Rectangle")] Rectangle,
        [Description("Round")] Round
    }

    /// <summary>Where a pair comes from: added in this model, or exported from another one.</summary>
    public enum OpeningType
    {
        Added,
        Exported
    }

    /// <summary>What an opening's size is taken from.</summary>
    public enum OpeningSizeBy
    {
        Outer
    }

    /// <summary>The coordinates an elevation is given in; its first letter starts the elevation code.</summary>
    public enum CalculationSystem
    {
        [Description("Project")] Project,
        [Description("Shared")] Shared,
        [Description("Level")] Level
    }

    /// <summary>Which end of an element an elevation is taken at; its first letter ends the elevation code.</summary>
    public enum CalculationType
    {
        [Description("Top")] Top,
        [Description("Bottom")] Bottom
    }

    /// <summary>The kind of a cutting element.</summary>
    public enum ElementCategory
    {
        [Localized("globalCaptptionNone", "None")] None,
        [Localized("globalCaptionDucts", "Ducts")] Ducts,
        [Localized("globalCaptionRoundDuct", "Round Duct")] RoundDuct,
        [Localized("globalCaptionRectangularDuct", "Rectangular Duct")] RectangularDuct,
        [Localized("globalCaptionOvalDuct", "Oval Duct")] OvalDuct,
        [Localized("globalCaptionPipesIn", "Pipes")] PipesIn,
        [Localized("globalCaptionPipesHydronic", "Hydronic Pipes")] PipesHydronic,
        [Localized("globalCaptionPipesSanitary", "Sanitary Pipes")] PipesSanitary,
        [Localized("globalCaptionPipesPlumbing", "Plumbing Pipes")] PipesPlumbing,
        [Localized("globalCaptionPipesFireProtection", "Fire Protection Pipes")] PipesFireProtection,
        [Localized("globalCaptionPipesOther", "Other Pipes")] PipesOther,
        [Localized("globalCaptionCableTrays", "Cable Trays")] CableTrays,
        [Localized("globalCaptionConduits", "Conduits")] Conduits
    }
}
