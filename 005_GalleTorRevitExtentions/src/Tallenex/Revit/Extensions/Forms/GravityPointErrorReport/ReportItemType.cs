/*
 * Report item kinds for assembly creation, naming, views, sheets, templates, weight, materials,
 * dimension and text types, tagging, and the AssemblyCreated outcome. Values run from 0 in
 * declaration order, so a new member must be added at the end to keep existing numbers.
 */
namespace Tallenex.Revit.Extensions.Forms.GravityPointErrorReport
{


    public enum ReportItemType
    {
        NoAssemblyRotationTransformSet = 0,
        AssemblyTypeNameWasNotUnque,
        AssemblyNameAlreadyExisted,
        AssemblyViewCreationNotAllowed,
        SettingAssemblyViewNameFailed,
        ViewTemplateIsInvalidForView,
        TitleBlockNotFoundInCurentProject,
        SheetNumberWasNotUnique,
        CannotFindViewConfigurationInAssemblyConfig,
        ViewTemplateNotFoundInCurrentProject,
        SheetTemplatesContainsSameView,
        CalculateAssemblyWeightFailed,
        MainElementHasNoMaterial,
        MainElementMaterialDoesNotMatchAnyFaceMaterial,
        DimensonTypeNotFoundnCurrentProject,
        TextNoteTypeNotFoundInCurrentProject,
        TagElementsFailed,
        AssemblyCreated,
        MainElementCantFromAssemblyName,
	}


}
