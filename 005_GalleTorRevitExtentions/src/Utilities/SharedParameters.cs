/*
 * Adds shared parameters to a Revit document's parameter bindings, reading or creating their
 * definitions in a shared-parameter text file. The file path comes from a full path, a common
 * tools file or a per-name file under ApplicationData. The create and check methods point the
 * application's SharedParametersFilename at that file for the length of the call and restore the
 * saved name in a finally block. Each one first scans document.ParameterBindings into per-name
 * instance and type maps, then decides for each requested Definition whether to report it as
 * existing, warn, extend its categories or create and insert a new binding. Results and errors are
 * left in static fields that each call resets, so callers read them right after the call returns.
 * After inserting a binding, the code usually calls SetAllowVaryBetweenGroups.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using GalleTor.ElementUtils;
using System.Linq;
using Ac.Mui;

using GalleTor.Revit.Extentions.Common;
using GalleTor.Utilities;
using GalleTor.Geometry;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils.StorageClasses;

namespace GalleTor.Revit.Extentions.Utilities {
    /// <summary>
    /// Used only through its static members. The result fields are static too, so each call of a
    /// create or check method overwrites what the previous call left for its caller to read.
    /// </summary>
    public class SharedParameters {
        /// <summary>
        /// Whenever UseCommonFileForTools is true and fileNameIsFullPath is false, the path methods
        /// use this name and ignore the file name the caller passed.
        /// </summary>
        public static string tools4RevitSharedFile = "T4R_SharedParameters.txt";

        /// <summary>
        /// Resolves the path in priority order: fileNameIsFullPath takes the argument as is, then
        /// UseCommonFileForTools picks the common tools file, and otherwise
        /// ApplicationData.GetFileName builds it. DeleteIfExist is passed on only in that last
        /// case. Every exception is swallowed, so the caller gets whatever path was resolved before
        /// the failure.
        /// </summary>
        public static string AccessOrCreateSharedParametersFile(string sharedParameterFileName, bool DeleteIfExist, bool UseCommonFileForTools = false, bool fileNameIsFullPath = false) {
            // Stays empty and is returned as is if path resolution throws before any branch
            // assigns it.
            string SharedParameterFileName = "";
            try {
                if (fileNameIsFullPath) {
                    SharedParameterFileName = sharedParameterFileName;
                } else {
                    if (UseCommonFileForTools) {
                        SharedParameterFileName = ApplicationData.GetFileNameInToolsFolder(SharedParameters.tools4RevitSharedFile, false);
                    } else {
                        SharedParameterFileName = ApplicationData.GetFileName(sharedParameterFileName, DeleteIfExist);
                    }
                }
                
                // If creating the file throws, the empty catch still lets the already resolved
                // path be returned, so a returned path does not prove the file exists.
                SharedParameterUtils.CreateNewSharedParametersFile(SharedParameterFileName);                
            } catch { }
            return SharedParameterFileName;
        }

        /// <summary>
        /// One requested parameter. Callers key paramDefs by name: the binding scan matches
        /// document binding names against the dictionary keys, but the bookkeeping maps are keyed
        /// by Name. So each key should equal its Definition's Name, or the later lookups by Name
        /// can throw.
        /// </summary>
        public class Definition {
            public string Name;
            public ParameterType ParameterType;
            public CategorySet Categories;
            /// <summary>
            /// INVALID is what the short constructors pass, and it is handed straight to
            /// ParameterBindings.Insert as the properties group.
            /// </summary>
            public BuiltInParameterGroup ParameterGroup = BuiltInParameterGroup.INVALID;
            /// <summary>
            /// True makes the create methods insert a TypeBinding, false an InstanceBinding. It
            /// also decides which of the two bookkeeping maps the name is seeded into.
            /// </summary>
            public bool TypeBinded;
            public bool Visible;
            /// <summary>
            /// Guid.Empty means no GUID is set on the creation options, so Revit generates one. Any
            /// other value is copied into ExternalDefinitionCreationOptions.GUID.
            /// </summary>
            public Guid guid = Guid.Empty;
            public bool UserModifiable = true;
            /// <summary>
            /// Only CreateSharedParametersNew and CreateDefinitionInInformationFile use it, and
            /// only when it isn't blank or whitespace.
            /// </summary>
            public string Description = "";

            /// <summary>
            /// Sets every field except guid, UserModifiable and Description, which keep their field
            /// defaults (empty GUID, modifiable, empty text) until the caller sets them.
            /// </summary>
            public Definition(string Name, ParameterType ParameterType, CategorySet Categories, BuiltInParameterGroup ParameterGroup, bool Visible, bool TypeBinded) {
                this.Name = Name;
                this.ParameterType = ParameterType;
                this.Categories = Categories;
                this.ParameterGroup = ParameterGroup;
                this.Visible = Visible;
                this.TypeBinded = TypeBinded;
            }

            /// <summary>
            /// Shorthand for a visible instance parameter with the INVALID group.
            /// </summary>
            public Definition(string Name, ParameterType ParameterType, CategorySet Categories) : this(Name, ParameterType, Categories, BuiltInParameterGroup.INVALID, true, false) { }

            /// <summary>
            /// Shorthand for an instance parameter with the INVALID group and the given visibility.
            /// </summary>
            public Definition(string Name, ParameterType ParameterType, CategorySet Categories, bool Visible) : this(Name, ParameterType, Categories, BuiltInParameterGroup.INVALID, Visible, false) { }

            /// <summary>
            /// Shorthand for a visible instance parameter placed in the given group.
            /// </summary>
            public Definition(string Name, ParameterType ParameterType, CategorySet Categories, BuiltInParameterGroup ParameterGroup) : this(Name, ParameterType, Categories, ParameterGroup, true, false) { }
        }

        /// <summary>
        /// Collects exception messages, separated by newlines, in CreateSharedParametersNew, and
        /// messageWrongParameter lines in CheckSharedParameters. CreateSharedParameters leaves it
        /// untouched.
        /// </summary>
        public static string ErrorMessage = "";
        /// <summary>
        /// Built as " - name\n" per created parameter. For example, creating A then B gives " - A\n
        /// - B\n".
        /// </summary>
        public static string CreatedParameters = string.Empty;
        /// <summary>
        /// Reset and filled only by CreateSharedParametersNew. CreateSharedParameters clears the
        /// string fields but not this list.
        /// </summary>
        public static List<string> CreatedParametersNameList = new List<string>();
        public static string ExistingParameters = string.Empty;
        public static List<string> ExistingParametersNamesList = new List<string>();

        /// <summary>
        /// Saves the current shared file name, opens the target file, and makes sure the group
        /// exists. It then collects the document's existing bindings for each requested name and
        /// runs an instance pass followed by a type pass. Modifying ParameterBindings needs an open
        /// Revit transaction, which this method does not start. Any exception ends the whole run
        /// silently after the finally block restores the file name.
        /// </summary>
        public static void CreateSharedParameters(Document document, string FileName, string GroupName, Dictionary<string, Definition> paramDefs, bool DeleteIfExistSharedParametersFile) {
            // Saved before AccessOrCreateExternalSharedParameterFile overwrites the application
            // setting. The finally block writes it back even after the early return or an
            // exception.
            string OldFileName = document.Application.SharedParametersFilename;
            CreatedParameters = string.Empty;
            ExistingParameters = string.Empty;
            
            try {
                DefinitionFile myDefinitionFile = null;
                // Besides opening the file, this call sets application.SharedParametersFilename to
                // the resolved path and may create an empty file there.
                myDefinitionFile = AccessOrCreateExternalSharedParameterFile(document.Application, FileName, DeleteIfExistSharedParametersFile);

                // Returning here still runs the finally block, so the user's original shared file
                // setting comes back.
                if (myDefinitionFile == null) return;                

                DefinitionGroups myDefinitionGroups = myDefinitionFile.Groups;
                // The group indexer yields null for a missing group. The group is then created and
                // read again through the indexer.
                DefinitionGroup myDefinitionGroup = myDefinitionGroups[GroupName];

                if (myDefinitionGroup == null) {
                    myDefinitionGroups.Create(GroupName);
                    myDefinitionGroup = myDefinitionGroups[GroupName];
                }

                // Pre-seeded for each requested name. The iterator below skips a binding whose
                // kind (instance versus type) has no entry for that name.
                Dictionary<string, CategorySet> InstanceCategories = new Dictionary<string, CategorySet>();
                Dictionary<string, CategorySet> TypeCategories = new Dictionary<string, CategorySet>();
                // Each inner dictionary works as an ordered list. Its current Count is the next
                // key, so entries get keys 0, 1, 2 in scan order and key 0 is the first binding
                // found.
                Dictionary<string, Dictionary<int, InstanceBinding>> InstanceBindingList = new Dictionary<string, Dictionary<int, InstanceBinding>>();
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> InstanceBindingDefinitionList = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();
                Dictionary<string, Dictionary<int, TypeBinding>> TypeBindingList = new Dictionary<string, Dictionary<int, TypeBinding>>();
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> TypeBindingDefinitionList = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();

                // Every requested name gets entries in exactly one family of maps, chosen by
                // TypeBinded. The passes below index those maps by Name without checking, so this
                // seeding must come before them.
                foreach (Definition def in paramDefs.Values) {
                    if (!def.TypeBinded) {
                        InstanceCategories[def.Name] = new CategorySet();
                        InstanceBindingList[def.Name] = new Dictionary<int, InstanceBinding>();
                        InstanceBindingDefinitionList[def.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    } else {
                        TypeCategories[def.Name] = new CategorySet();
                        TypeBindingList[def.Name] = new Dictionary<int, TypeBinding>();
                        TypeBindingDefinitionList[def.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    }
                }
                // Walks every definition-to-binding pair in the document, including ones that have
                // nothing to do with paramDefs.
                DefinitionBindingMapIterator myMapIterator = document.ParameterBindings.ForwardIterator();

                while (myMapIterator.MoveNext()) {
                    Autodesk.Revit.DB.Binding binding = myMapIterator.Current as Autodesk.Revit.DB.Binding;

                    Autodesk.Revit.DB.Definition definition = myMapIterator.Key;
                    string bindingName = definition.Name;

                    // The match is by dictionary key, so a definition from any group or file with
                    // the same name counts as existing.
                    if (paramDefs.ContainsKey(bindingName)) {
                        if (binding is InstanceBinding && InstanceCategories.ContainsKey(bindingName)) {
                            InstanceBinding instanceBinding = (InstanceBinding)binding;
                            // Merges the categories of every same-named binding into one set, with
                            // no duplicates, so the later coverage check sees the union.
                            foreach (Category bindingCategory in instanceBinding.Categories) {
                                if (!InstanceCategories[bindingName].Contains(bindingCategory))
                                    InstanceCategories[bindingName].Insert(bindingCategory);
                            }
                            // With two bindings named Width, the first gets key 0 and the second
                            // key 1, because Count is 0 and then 1.
                            InstanceBindingList[bindingName][InstanceBindingList[bindingName].Count] = instanceBinding;
                            InstanceBindingDefinitionList[bindingName][InstanceBindingDefinitionList[bindingName].Count] = definition;
                        } else if (binding is TypeBinding && TypeCategories.ContainsKey(bindingName)) {
                            TypeBinding typeBinding = (TypeBinding)binding;
                            foreach (Category bindingCategory in typeBinding.Categories) {
                                if (!TypeCategories[bindingName].Contains(bindingCategory))
                                    TypeCategories[bindingName].Insert(bindingCategory);
                            }
                            TypeBindingList[bindingName][TypeBindingList[bindingName].Count] = typeBinding;
                            TypeBindingDefinitionList[bindingName][TypeBindingDefinitionList[bindingName].Count] = definition;
                        }
                    }
                }

                // Instance pass, with four outcomes per name. If the first existing binding has a
                // different ParameterType, a warning is shown. If all requested categories are
                // already covered, the name is listed as existing. If some are missing, a warning
                // lists them and nothing changes. If there is no binding, a definition is reused
                // or created and a new InstanceBinding is inserted.
                foreach (Definition paramDef in paramDefs.Values) {
                    if (!paramDef.TypeBinded) {
                        if (InstanceBindingList[paramDef.Name].Count > 0) {
                            // Only the definition at key 0, the first found in the scan, is
                            // compared with the requested type.
                            if (InstanceBindingDefinitionList[paramDef.Name][0].ParameterType != paramDef.ParameterType) {
                                // Format argument {0} is the parameter name and {1} the requested
                                // ParameterType enum value.
                                MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsWrongType") + Environment.NewLine + Localization.GetString("messageSharedParameterType") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameter"), paramDef.Name, paramDef.ParameterType), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            } else {
                                // Despite its name, this flag turns true when at least one
                                // requested category is missing. For example, with Walls and Doors
                                // requested and only Walls bound, bindingCat becomes "Doors" plus
                                // a newline and the warning is shown.
                                bool sameCat = false;
                                string bindingCat = "";
                                foreach (Category BindingCategory in paramDef.Categories) {
                                    if (!InstanceCategories[paramDef.Name].Contains(BindingCategory)) {
                                        bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                        sameCat = true;
                                    }
                                }

                                if (sameCat) {
                                    // The {1} placeholder appended at the end receives the
                                    // newline-separated list of missing category names.
                                    MessageBox.Show(string.Format(Localization.GetString("messageUnableToAddCategories") + Environment.NewLine + Localization.GetString("messageSharedParameterExists") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameteeRerun") + Environment.NewLine + "{1}", paramDef.Name, bindingCat), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                } else {
                                    ExistingParameters = ExistingParameters + " - " + paramDef.Name + "\n";
                                }
                            }
                        } else {
                            // Reuses a definition of the same name in the target group before
                            // creating one, so a rerun does not add a second entry for it in the
                            // file.
                            Autodesk.Revit.DB.Definition myDefinition = myDefinitionGroup.Definitions[paramDef.Name];

                            if (myDefinition == null) {
                                ExternalDefinitionCreationOptions definitionOpt = new ExternalDefinitionCreationOptions(paramDef.Name, paramDef.ParameterType);
                                definitionOpt.UserModifiable = paramDef.UserModifiable;
                                definitionOpt.Visible = paramDef.Visible;
                                if (paramDef.guid != Guid.Empty)
                                    definitionOpt.GUID = paramDef.guid;
                                myDefinition = myDefinitionGroup.Definitions.Create(definitionOpt);
                            }
                            // The binding is built from the requested categories only. This branch
                            // runs only when no binding of this kind exists yet for the name.
                            InstanceBinding binding = document.Application.Create.NewInstanceBinding(paramDef.Categories);
                            document.ParameterBindings.Insert(myDefinition, binding, paramDef.ParameterGroup);

                            // Called after Insert so the new binding is present when the helper
                            // walks the document's bindings.
                            SetAllowVaryBetweenGroups(myDefinition, document);

                            // The name is appended right after Insert, without looking at Insert's
                            // return value.
                            CreatedParameters = CreatedParameters + " - " + paramDef.Name + "\n";
                        }
                    }
                }

                // Type pass. It mirrors the instance pass with TypeBinding and runs only after
                // every instance binding has been handled.
                foreach (Definition paramDef in paramDefs.Values) {
                    if (paramDef.TypeBinded) {
                        if (TypeBindingList[paramDef.Name].Count > 0) {
                            if (TypeBindingDefinitionList[paramDef.Name][0].ParameterType != paramDef.ParameterType) {
                                MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsWrongType") + Environment.NewLine + Localization.GetString("messageSharedParameterType") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameter"), paramDef.Name, paramDef.ParameterType), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            } else {
                                bool sameCat = false;
                                string bindingCat = "";
                                foreach (Category BindingCategory in paramDef.Categories) {
                                    if (!TypeCategories[paramDef.Name].Contains(BindingCategory)) {
                                        bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                        sameCat = true;
                                    }
                                }

                                if (sameCat) {
                                    MessageBox.Show(string.Format(Localization.GetString("messageUnableToAddCategories") + Environment.NewLine + Localization.GetString("messageSharedParameterExists") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameteeRerun") + Environment.NewLine + "{1}", paramDef.Name, bindingCat), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                } else {
                                    ExistingParameters = ExistingParameters + " - " + paramDef.Name + "\n";
                                }
                            }
                        } else {
                            Autodesk.Revit.DB.Definition myDefinition = myDefinitionGroup.Definitions[paramDef.Name];

                            if (myDefinition == null) {
                                ExternalDefinitionCreationOptions definitionOpt = new ExternalDefinitionCreationOptions(paramDef.Name, paramDef.ParameterType);
                                definitionOpt.UserModifiable = paramDef.UserModifiable;
                                definitionOpt.Visible = paramDef.Visible;
                                if (paramDef.guid != Guid.Empty)
                                    definitionOpt.GUID = paramDef.guid;
                                myDefinition = myDefinitionGroup.Definitions.Create(definitionOpt);
                            }
                            TypeBinding binding = document.Application.Create.NewTypeBinding(paramDef.Categories);
                            document.ParameterBindings.Insert(myDefinition, binding, paramDef.ParameterGroup);

                            SetAllowVaryBetweenGroups(myDefinition, document);

                            CreatedParameters = CreatedParameters + " - " + paramDef.Name + "\n";
                        }
                    }
                }
            } catch { } finally { document.Application.SharedParametersFilename = OldFileName; }
        }
        
        /// <summary>
        /// Extended form of CreateSharedParameters. It resets all five result fields. It can first
        /// drop requested names that clash with existing shared parameters, and it can add missing
        /// categories to an existing binding through ReInsert. Each parameter and each scanned
        /// binding gets its own try, so one failure is logged to ErrorMessage and the run goes on.
        /// The last two flags choose how a definition in the file is found before a new one is
        /// created.
        /// </summary>
        public static void CreateSharedParametersNew(Document document, string FileName, string GroupName, Dictionary<string, Definition> paramDefs, bool DeleteIfExistSharedParametersFile, bool UseCommonFileForTools = false, bool fileNameIsFullPath = false, bool compareParametersWithAllExistingShared = false, bool forceToCreateDefinitionInFile = false, bool beforeDefinitionCreateLookForExisting = false) {
            CreatedParameters = string.Empty;
            ExistingParameters = string.Empty;
            CreatedParametersNameList = new List<string>();
            ExistingParametersNamesList = new List<string>();
            ErrorMessage = string.Empty;
            
            // Saved after the result fields are reset and restored in the finally block, as in
            // CreateSharedParameters.
            string OldFileName = document.Application.SharedParametersFilename;
            
            try {
                DefinitionFile myDefinitionFile = null;
                // Passes both path flags through. With UseCommonFileForTools true, FileName is
                // ignored.
                myDefinitionFile = AccessOrCreateExternalSharedParameterFile(document.Application, FileName, DeleteIfExistSharedParametersFile,UseCommonFileForTools ,fileNameIsFullPath);
                
                if (myDefinitionFile == null) return;                

                // Optional pre-check against every shared parameter the helper reports for the
                // document. Any clash in kind or ParameterType warns and removes that entry before
                // any binding work starts.
                if (compareParametersWithAllExistingShared) {
                    try {
                        List<SharedParameterInfo> sharedParameterInfoList = SharedParameterInfo.GetSharedParameterInfoDefinitions(document, false);

                        if (sharedParameterInfoList != null && sharedParameterInfoList.Count > 0) {
                            List<string> parametersToRemove = new List<string>(); ;

                            foreach (KeyValuePair<string, Definition> def in paramDefs) {
                                if (def.Value != null) {
                                    // Takes the first shared parameter whose definition name
                                    // equals the requested Name. Later duplicates are not
                                    // compared.
                                    SharedParameterInfo existingParam = sharedParameterInfoList.Where(shared => shared.ParameterDefinition.Name == def.Value.Name).FirstOrDefault();

                                    if (existingParam != null) {
                                        bool hasTypeDifference = false;
                                        bool hasInstansDifference = false;

                                        if (existingParam.ParameterDefinition.ParameterType != def.Value.ParameterType) {
                                            hasTypeDifference = true;
                                        }
                                        // isInstance is compared with the negation of TypeBinded.
                                        // For example, an existing instance parameter against a
                                        // TypeBinded request gives true != false, which is a
                                        // difference.
                                        if (existingParam.isInstance != (!def.Value.TypeBinded)) {
                                            hasInstansDifference = true;
                                        }

                                        // Chooses one of three messages: a kind-only difference, a
                                        // type-only difference, or both.
                                        if (hasInstansDifference || hasTypeDifference) {
                                            string existingParamTypeName = string.Empty;
                                            string parameterTypeName = string.Empty;

                                            // GetLabelFor can throw, and the enum name is then
                                            // used instead as the readable type name.
                                            try {
                                                existingParamTypeName = LabelUtils.GetLabelFor(existingParam.ParameterDefinition.ParameterType);
                                            } catch {
                                                existingParamTypeName = existingParam.ParameterDefinition.ParameterType.ToString();
                                            }
                                            
                                            try {
                                                parameterTypeName = LabelUtils.GetLabelFor(def.Value.ParameterType);
                                            } catch {
                                                parameterTypeName = def.Value.ParameterType.ToString();
                                            }

                                            if (hasInstansDifference && !hasTypeDifference) {
                                                MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameInstaceType"), existingParam.ParameterDefinition.Name, existingParam.isInstance ? Localization.GetString("SortMark_ParameterPrefix_Instance") : Localization.GetString("SortMark_ParameterPrefix_Instance")), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            } else if (hasTypeDifference && !hasInstansDifference) {
                                                MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameType"), existingParam.ParameterDefinition.Name, existingParamTypeName), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            } else if (hasTypeDifference && hasInstansDifference) {
                                                MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameTypeAndInstaceType"), existingParam.isInstance ? Localization.GetString("SortMark_ParameterPrefix_Instance") : Localization.GetString("SortMark_ParameterPrefix_Instance"), existingParam.ParameterDefinition.Name, existingParamTypeName), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            }

                                            // Keys are gathered here and removed after the loop
                                            // because a Dictionary cannot be changed while it is
                                            // being enumerated.
                                            parametersToRemove.Add(def.Key);
                                        }
                                    }
                                }
                            }

                            if (parametersToRemove != null && parametersToRemove.Count > 0) {
                                foreach (string key in parametersToRemove) {
                                    try {
                                        // This removes entries from the caller's own dictionary,
                                        // so the caller sees the rejected names gone after the
                                        // call.
                                        paramDefs.Remove(key);
                                    } catch { }
                                }

                                // If every request was rejected there is nothing left to do.
                                // Returning still restores the file name in finally.
                                if (paramDefs == null || (paramDefs != null && paramDefs.Count == 0)) {
                                    return;
                                }
                            }
                        }
                    } catch { }
                }
                
                DefinitionGroups myDefinitionGroups = myDefinitionFile.Groups;
                DefinitionGroup myDefinitionGroup = myDefinitionGroups[GroupName];

                if (myDefinitionGroup == null) {
                    myDefinitionGroups.Create(GroupName);
                    // Re-reads the group through the indexer after Create, as in the other
                    // methods.
                    myDefinitionGroup = myDefinitionGroups[GroupName];
                }

                Dictionary<string, CategorySet> InstanceCategories = new Dictionary<string, CategorySet>();
                Dictionary<string, CategorySet> TypeCategories = new Dictionary<string, CategorySet>();
                Dictionary<string, Dictionary<int, InstanceBinding>> InstanceBindingList = new Dictionary<string, Dictionary<int, InstanceBinding>>();
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> InstanceBindingDefinitionList = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();
                Dictionary<string, Dictionary<int, TypeBinding>> TypeBindingList = new Dictionary<string, Dictionary<int, TypeBinding>>();
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> TypeBindingDefinitionList = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();

                foreach (Definition def in paramDefs.Values) {
                    if (!def.TypeBinded) {
                        InstanceCategories[def.Name] = new CategorySet();
                        InstanceBindingList[def.Name] = new Dictionary<int, InstanceBinding>();
                        InstanceBindingDefinitionList[def.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    } else {
                        TypeCategories[def.Name] = new CategorySet();
                        TypeBindingList[def.Name] = new Dictionary<int, TypeBinding>();
                        TypeBindingDefinitionList[def.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    }
                }
                
                // Keeps only the first binding seen per name. The category extension below
                // modifies and re-inserts that binding.
                Dictionary<string, ParameterBindingInformation> existingDocumentParameters = new Dictionary<string, ParameterBindingInformation>();

                DefinitionBindingMapIterator myMapIterator = document.ParameterBindings.ForwardIterator();
                
                while (myMapIterator.MoveNext()) {
                    // A per-binding try, so one unreadable binding does not end the scan.
                    try {
                        Autodesk.Revit.DB.Binding binding = myMapIterator.Current as Autodesk.Revit.DB.Binding;

                        Autodesk.Revit.DB.Definition definition = myMapIterator.Key;
                        string bindingName = definition.Name;
                        if (!existingDocumentParameters.ContainsKey(bindingName)) {
                            existingDocumentParameters.Add(bindingName, new ParameterBindingInformation(binding, definition));
                        }

                        // Unlike the older method, this accepts a binding of either kind for a
                        // requested name and creates map entries when they are missing. For
                        // example, an instance request for Mark with an existing TypeBinding named
                        // Mark creates TypeCategories["Mark"], which the instance pass never
                        // reads.
                        if (paramDefs.ContainsKey(bindingName)) {
                            if (binding is InstanceBinding) {
                                InstanceBinding instanceBinding = (InstanceBinding)binding;
                                foreach (Category bindingCategory in instanceBinding.Categories) {
                                    // If the set exists and already holds the category, neither
                                    // branch runs. The second branch runs only when the name has
                                    // no set yet.
                                    if (InstanceCategories.ContainsKey(bindingName) && !InstanceCategories[bindingName].Contains(bindingCategory)) {
                                        InstanceCategories[bindingName].Insert(bindingCategory);
                                    } else if (!InstanceCategories.ContainsKey(bindingName)) {
                                        InstanceCategories.Add(bindingName, new CategorySet());
                                        InstanceCategories[bindingName].Insert(bindingCategory);
                                    }
                                }
                                if (InstanceBindingList.ContainsKey(bindingName)) {
                                    // Uses Count as the next key, as in the older method, so key 0
                                    // stays the first binding found.
                                    InstanceBindingList[bindingName][InstanceBindingList[bindingName].Count] = instanceBinding;
                                } else {
                                    InstanceBindingList.Add(bindingName, new Dictionary<int, InstanceBinding>());
                                    InstanceBindingList[bindingName][InstanceBindingList[bindingName].Count] = instanceBinding;
                                }
                                if (InstanceBindingDefinitionList.ContainsKey(bindingName)) {
                                    InstanceBindingDefinitionList[bindingName][InstanceBindingDefinitionList[bindingName].Count] = definition;
                                } else {
                                    InstanceBindingDefinitionList.Add(bindingName, new Dictionary<int, Autodesk.Revit.DB.Definition>());
                                    InstanceBindingDefinitionList[bindingName][InstanceBindingDefinitionList[bindingName].Count] = definition;
                                }
                            } else if (binding is TypeBinding) {
                                TypeBinding typeBinding = (TypeBinding)binding;
                                foreach (Category bindingCategory in typeBinding.Categories) {
                                    if (TypeCategories.ContainsKey(bindingName) && !TypeCategories[bindingName].Contains(bindingCategory))
                                        TypeCategories[bindingName].Insert(bindingCategory);
                                    else if (!TypeCategories.ContainsKey(bindingName)) {
                                        TypeCategories.Add(bindingName, new CategorySet());
                                        TypeCategories[bindingName].Insert(bindingCategory);
                                    }
                                }
                                if (TypeBindingList.ContainsKey(bindingName)) {
                                    TypeBindingList[bindingName][TypeBindingList[bindingName].Count] = typeBinding;
                                } else {
                                    TypeBindingList.Add(bindingName ,new Dictionary<int, TypeBinding>());
                                    TypeBindingList[bindingName][TypeBindingList[bindingName].Count] = typeBinding;
                                }
                                if (TypeBindingDefinitionList.ContainsKey(bindingName)) {
                                    TypeBindingDefinitionList[bindingName][TypeBindingDefinitionList[bindingName].Count] = definition;
                                } else {
                                    TypeBindingDefinitionList.Add(bindingName, new Dictionary<int, Autodesk.Revit.DB.Definition>());
                                    TypeBindingDefinitionList[bindingName][TypeBindingDefinitionList[bindingName].Count] = definition;
                                }
                            }
                        }
                    } catch { }
                }

                // Instance pass. Existing names are checked or extended, and the rest are created,
                // each inside its own try so one failure does not stop the others.
                foreach (Definition paramDef in paramDefs.Values) {
                    if (!paramDef.TypeBinded) {
                        // The pre-seeding guarantees an entry for every instance request, so this
                        // index does not throw for a name that is still in paramDefs.
                        if (InstanceBindingList[paramDef.Name].Count > 0) {
                            try {
                                if (InstanceBindingDefinitionList[paramDef.Name][0].ParameterType != paramDef.ParameterType) {
                                    string existingParamTypeName = string.Empty;
                                    string parameterTypeName = string.Empty;

                                    try {
                                        existingParamTypeName = LabelUtils.GetLabelFor(InstanceBindingDefinitionList[paramDef.Name][0].ParameterType);
                                    } catch {
                                        existingParamTypeName = InstanceBindingDefinitionList[paramDef.Name][0].ParameterType.ToString();
                                    }

                                    try {
                                        parameterTypeName = LabelUtils.GetLabelFor(paramDef.ParameterType);
                                    } catch {
                                        parameterTypeName = paramDef.ParameterType.ToString();
                                    }

                                    // Shows the requested name and the existing type's label. The
                                    // name is then left out of both result fields.
                                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameType"), paramDef.Name, existingParamTypeName), ConfigAppDomain.GetComponentName());
                                } else {
                                    // For each requested category not already in the merged set,
                                    // the code tries to add it to the document's existing binding.
                                    bool sameCat = false;
                                    string bindingCat = "";
                                    foreach (Category BindingCategory in paramDef.Categories) {
                                        if (!InstanceCategories[paramDef.Name].Contains(BindingCategory)) {
                                            // A name in the binding map is always in
                                            // existingDocumentParameters, which holds the first
                                            // binding scanned for that name. If that first binding
                                            // is of the other kind, the category cannot be added,
                                            // and the loop shows an error naming both binding
                                            // kinds.
                                            if (existingDocumentParameters.ContainsKey(paramDef.Name)) {
                                                // DEFINITION EXISTS IN DOCUMENT

                                                if (existingDocumentParameters[paramDef.Name].BindingType is InstanceBinding) {
                                                    try {
                                                        var bindingM = existingDocumentParameters[paramDef.Name].BindingType;
                                                        var bindingMDefinition = existingDocumentParameters[paramDef.Name].DefinitionInfo;
                                                        InstanceBinding instancBinding = bindingM as InstanceBinding;
                                                        // Changes the binding object taken from the
                                                        // document. ReInsert then writes it back, so the
                                                        // category takes effect without a new definition.
                                                        instancBinding.Categories.Insert(BindingCategory);
                                                        document.ParameterBindings.ReInsert(bindingMDefinition, bindingM);

                                                        SetAllowVaryBetweenGroups(bindingMDefinition, document);
                                                    } catch (Exception ex) {
                                                        // A failed extension records the category and sets
                                                        // the flag, so the summary warning appears after the
                                                        // loop.
                                                        bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                                        MessageBox.Show(ex.Message, Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                        sameCat = true;
                                                    }

                                                    // Moves on to the next category, whether the
                                                    // extension worked or failed.
                                                    continue;
                                                } else {
                                                    bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterDifferensBinding"), paramDef.Name, Localization.GetString("globalCaptionInstanceBinding"), Localization.GetString("globalCaptionTypeBinding"), BindingCategory.Name), Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                }
                                            } else {
                                                sameCat = true;
                                            }
                                        }
                                    }

                                    // The flag is set only by a failed ReInsert or by a name
                                    // missing from existingDocumentParameters. After successful
                                    // extensions, or a wrong-kind message, the name is counted as
                                    // existing.
                                    if (sameCat) {
                                        MessageBox.Show(string.Format(Localization.GetString("messageUnableToAddCategories") + Environment.NewLine + Localization.GetString("messageSharedParameterExists") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameteeRerun") + Environment.NewLine + "{1}", paramDef.Name, bindingCat), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    } else {
                                        ExistingParameters = ExistingParameters + " - " + paramDef.Name + "\n";
                                        ExistingParametersNamesList.Add(paramDef.Name);
                                        // Uses the overload for this class's Definition, which
                                        // matches the document binding by name and ParameterType.
                                        SetAllowVaryBetweenGroups(paramDef, document);
                                    }
                                }
                                // Skips the creation branch for names that already had a binding.
                                continue;
                            } catch (Exception ex) {
                                // Separates messages with newlines. For example, "A" followed by
                                // "B" gives "A\nB".
                                if (!string.IsNullOrWhiteSpace(ErrorMessage)) {
                                    ErrorMessage = ErrorMessage + "\n";
                                }

                                ErrorMessage = ErrorMessage + ex.Message;
                                GalleTor.DebugUtilities.DebugUtils.WriteLine("Shared parameters creation - ",ex);
                                continue;
                            }
                        } else {
                            try {
                                // Looks the name up in the target group of the file first.
                                Autodesk.Revit.DB.Definition myDefinition = myDefinitionGroup.Definitions[paramDef.Name];

                                // && binds tighter than ||, so this reads (found and name differs)
                                // or force. With forceToCreateDefinitionInFile set, any found
                                // definition is discarded so that a new one is created in the
                                // group.
                                if (myDefinition != null && !myDefinition.Name.Equals(paramDef.Name) || forceToCreateDefinitionInFile) {
                                    myDefinition = null;
                                }

                                if (myDefinition == null) {
                                    if (!forceToCreateDefinitionInFile) {
                                        // Second lookup by exact Name.Equals over the group's
                                        // definitions. Force skips it so that creation still
                                        // happens.
                                        foreach (Autodesk.Revit.DB.Definition def in myDefinitionGroup.Definitions) {
                                            if (def != null && def.Name.Equals(paramDef.Name)) {
                                                myDefinition = def;
                                                break;
                                            }
                                        }
                                    }
                                    
                                    if(myDefinition == null) {
                                        // Looks in every group of the file. The first match wins,
                                        // and the inner break leaves the definitions while the
                                        // check below leaves the groups.
                                        if (beforeDefinitionCreateLookForExisting) {
                                            foreach (DefinitionGroup groupDef in myDefinitionGroups) {
                                                if (groupDef != null && groupDef.Definitions != null && groupDef.Definitions.Size > 0) {
                                                    foreach (Autodesk.Revit.DB.Definition def in groupDef.Definitions) {
                                                        if (def != null && def.Name == paramDef.Name) {
                                                            myDefinition = def;
                                                            break;
                                                        }
                                                    }
                                                    if (myDefinition != null) {
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // When the lookup flag is off, myDefinition is still null
                                        // here, so this condition amounts to "nothing found yet".
                                        if (!beforeDefinitionCreateLookForExisting || (beforeDefinitionCreateLookForExisting && myDefinition == null)) {
                                            ExternalDefinitionCreationOptions definitionOpt = new ExternalDefinitionCreationOptions(paramDef.Name, paramDef.ParameterType);
                                            definitionOpt.UserModifiable = paramDef.UserModifiable;
                                            definitionOpt.Visible = paramDef.Visible;
                                            if (paramDef.guid != Guid.Empty)
                                                definitionOpt.GUID = paramDef.guid;
                                            if (!string.IsNullOrWhiteSpace(paramDef.Description)) {
                                                definitionOpt.Description = paramDef.Description;
                                            }
                                            // Creates the definition in the target group even when
                                            // an earlier lookup searched other groups.
                                            myDefinition = myDefinitionGroup.Definitions.Create(definitionOpt);
                                        }
                                    }
                                }

                                // A definition in the file with a different type blocks the
                                // binding. The message names the file path and the type in the
                                // file, and the parameter appears in neither result field.
                                if (myDefinition.ParameterType != paramDef.ParameterType) {
                                    string existingParamTypeName = string.Empty;
                                    try {
                                        existingParamTypeName = LabelUtils.GetLabelFor(myDefinition.ParameterType);
                                    } catch {
                                        existingParamTypeName = myDefinition.ParameterType.ToString();
                                    }
                                    // GetSharedParametersFilePath resolves the same path as the
                                    // open call but passes false for the delete flag.
                                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameTypeInFile"), myDefinition.Name, GetSharedParametersFilePath(FileName, UseCommonFileForTools, fileNameIsFullPath), existingParamTypeName), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    continue;
                                }

                                if (myDefinition != null) {
                                    // New binding with the requested categories, placed under the
                                    // requested ParameterGroup by Insert.
                                    InstanceBinding binding = document.Application.Create.NewInstanceBinding(paramDef.Categories);
                                    document.ParameterBindings.Insert(myDefinition, binding, paramDef.ParameterGroup);

                                    SetAllowVaryBetweenGroups(myDefinition, document);

                                    CreatedParameters = CreatedParameters + " - " + paramDef.Name + "\n";
                                    // The name is recorded in both the string summary and the
                                    // list.
                                    CreatedParametersNameList.Add(paramDef.Name);
                                }
                            } catch(Exception ex) {
                                // Logs the exception and continues with the next parameter.
                                // Nothing is recorded for this name in the created or existing
                                // fields.
                                if (!string.IsNullOrWhiteSpace(ErrorMessage)) {
                                    ErrorMessage = ErrorMessage + "\n";
                                }

                                ErrorMessage = ErrorMessage + ex.Message;
                                GalleTor.DebugUtilities.DebugUtils.WriteLine("Shared parameters creation - ", ex);
                            }
                        }
                    }
                }

                // Type pass. It mirrors the instance pass, checking and extending through
                // TypeBinding and inserting TypeBindings. It runs after every instance request has
                // been handled.
                foreach (Definition paramDef in paramDefs.Values) {
                    if (paramDef.TypeBinded) {
                        if (TypeBindingList[paramDef.Name].Count > 0) {
                            try {
                                if (TypeBindingDefinitionList[paramDef.Name][0].ParameterType != paramDef.ParameterType) {
                                    string existingParamTypeName = string.Empty;
                                    string parameterTypeName = string.Empty;

                                    try {
                                        existingParamTypeName = LabelUtils.GetLabelFor(TypeBindingDefinitionList[paramDef.Name][0].ParameterType);
                                    } catch {
                                        existingParamTypeName = TypeBindingDefinitionList[paramDef.Name][0].ParameterType.ToString();
                                    }

                                    try {
                                        parameterTypeName = LabelUtils.GetLabelFor(paramDef.ParameterType);
                                    } catch {
                                        parameterTypeName = paramDef.ParameterType.ToString();
                                    }

                                    // Like the instance branch, but shown with no caption or icon.
                                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameType"), paramDef.Name, existingParamTypeName));
                                } else {
                                    bool sameCat = false;
                                    string bindingCat = "";
                                    foreach (Category BindingCategory in paramDef.Categories) {
                                        if (!TypeCategories[paramDef.Name].Contains(BindingCategory)) {
                                            if (existingDocumentParameters.ContainsKey(paramDef.Name)) {
                                                // DEFINITION EXISTS IN DOCUMENT

                                                if (existingDocumentParameters[paramDef.Name].BindingType is TypeBinding) {
                                                    try {
                                                        var bindingM = existingDocumentParameters[paramDef.Name].BindingType;
                                                        var bindingMDefinition = existingDocumentParameters[paramDef.Name].DefinitionInfo;
                                                        TypeBinding instancBinding = bindingM as TypeBinding;
                                                        instancBinding.Categories.Insert(BindingCategory);
                                                        // Writes the modified TypeBinding back under its
                                                        // original definition.
                                                        document.ParameterBindings.ReInsert(bindingMDefinition, bindingM);

                                                        SetAllowVaryBetweenGroups(bindingMDefinition, document);
                                                    } catch (Exception ex) {
                                                        bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                                        MessageBox.Show(ex.Message, Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                        sameCat = true;
                                                    }

                                                    continue;
                                                } else {
                                                    bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterDifferensBinding"), paramDef.Name, Localization.GetString("globalCaptionInstanceBinding"), Localization.GetString("globalCaptionTypeBinding"), BindingCategory.Name), Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                }
                                            } else {
                                                sameCat = true;
                                            }
                                        }
                                    }

                                    if (sameCat) {
                                        MessageBox.Show(string.Format(Localization.GetString("messageUnableToAddCategories") + Environment.NewLine + Localization.GetString("messageSharedParameterExists") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameteeRerun") + Environment.NewLine + "{1}", paramDef.Name, bindingCat), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    } else {
                                        ExistingParameters = ExistingParameters + " - " + paramDef.Name + "\n";
                                        ExistingParametersNamesList.Add(paramDef.Name);
                                        SetAllowVaryBetweenGroups(paramDef, document);
                                    }
                                }
                                continue;
                            } catch (Exception ex) {
                                if (!string.IsNullOrWhiteSpace(ErrorMessage)) {
                                    ErrorMessage = ErrorMessage + "\n";
                                }

                                ErrorMessage = ErrorMessage + ex.Message;
                                GalleTor.DebugUtilities.DebugUtils.WriteLine("Shared parameters creation - ", ex);
                                continue;
                            }
                        } else {
                            try {
                                Autodesk.Revit.DB.Definition myDefinition = myDefinitionGroup.Definitions[paramDef.Name];

                                // Same precedence as the instance pass: (found and name differs)
                                // or force.
                                if (myDefinition != null && !myDefinition.Name.Equals(paramDef.Name) || forceToCreateDefinitionInFile) {
                                    myDefinition = null;
                                }

                                if (myDefinition == null) {
                                    if (!forceToCreateDefinitionInFile) {
                                        foreach (Autodesk.Revit.DB.Definition def in myDefinitionGroup.Definitions) {
                                            if (def != null && def.Name.Equals(paramDef.Name)) {
                                                myDefinition = def;
                                                break;
                                            }
                                        }
                                    }
                                    
                                    if (myDefinition == null) {
                                        if (beforeDefinitionCreateLookForExisting) {
                                            // Searches all groups in the file for the name, as in
                                            // the instance pass, when the lookup flag is set.
                                            foreach (DefinitionGroup groupDef in myDefinitionGroups) {
                                                if (groupDef != null && groupDef.Definitions != null && groupDef.Definitions.Size > 0) {
                                                    foreach (Autodesk.Revit.DB.Definition def in groupDef.Definitions) {
                                                        if (def != null && def.Name == paramDef.Name) {
                                                            myDefinition = def;
                                                            break;
                                                        }
                                                    }
                                                    if (myDefinition != null) {
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        if (!beforeDefinitionCreateLookForExisting || (beforeDefinitionCreateLookForExisting && myDefinition == null)) {
                                            ExternalDefinitionCreationOptions definitionOpt = new ExternalDefinitionCreationOptions(paramDef.Name, paramDef.ParameterType);
                                            definitionOpt.UserModifiable = paramDef.UserModifiable;
                                            definitionOpt.Visible = paramDef.Visible;
                                            if (paramDef.guid != Guid.Empty)
                                                definitionOpt.GUID = paramDef.guid;
                                            if (!string.IsNullOrWhiteSpace(paramDef.Description)) {
                                                definitionOpt.Description = paramDef.Description;
                                            }
                                            myDefinition = myDefinitionGroup.Definitions.Create(definitionOpt);
                                        }
                                    }
                                }

                                // A type mismatch with the definition in the file skips this
                                // parameter after a message naming the file path.
                                if (myDefinition.ParameterType != paramDef.ParameterType) {
                                    string existingParamTypeName = string.Empty;
                                    try {
                                        existingParamTypeName = LabelUtils.GetLabelFor(myDefinition.ParameterType);
                                    } catch {
                                        existingParamTypeName = myDefinition.ParameterType.ToString();
                                    }
                                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsNotSameTypeInFile"), myDefinition.Name, GetSharedParametersFilePath(FileName,UseCommonFileForTools, fileNameIsFullPath), existingParamTypeName), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    continue;
                                }
                                
                                if (myDefinition != null) {
                                    // New TypeBinding with the requested categories.
                                    TypeBinding binding = document.Application.Create.NewTypeBinding(paramDef.Categories);
                                    document.ParameterBindings.Insert(myDefinition, binding, paramDef.ParameterGroup);

                                    SetAllowVaryBetweenGroups(myDefinition, document);

                                    CreatedParameters = CreatedParameters + " - " + paramDef.Name + "\n";
                                    CreatedParametersNameList.Add(paramDef.Name);
                                }
                            }
                            catch (Exception ex) {
                                // Appends to ErrorMessage and writes a debug line, then continues
                                // with the next name.
                                if (!string.IsNullOrWhiteSpace(ErrorMessage)) {
                                    ErrorMessage = ErrorMessage + "\n";
                                }

                                ErrorMessage = ErrorMessage + ex.Message;
                                GalleTor.DebugUtilities.DebugUtils.WriteLine("Shared parameters creation - ", ex);
                            }
                        }
                    }
                }                
            } catch { } finally { 
                // Runs on every exit, including the early returns after the pre-check and a null
                // file.
                document.Application.SharedParametersFilename = OldFileName; 
            }
        }
        
        /// <summary>
        /// Binds one definition to categories. If a shared binding of the same name already exists,
        /// missing categories are added only when both the kind and the ParameterType match;
        /// otherwise nothing changes. If no such binding exists, a new binding of the requested
        /// kind is inserted when the category list converts to a non-empty set. All exceptions are
        /// swallowed, and the application's shared file setting is not touched.
        /// </summary>
        public static void CreateSharedParameter(Document document, Autodesk.Revit.DB.Definition parameterDefinition, bool instance, List<Category> categories) {
            try {
                var exitinParameters = SharedParameterUtils.CollectExistingSharedParameterBindigs(document);
                // Any and Find use the same name predicate, so Find returns the first matching
                // binding.
                if (!CollectionUtils.IsNullOrEmpty(exitinParameters) && exitinParameters.Any(x => x.DefinitionInfo.Name == parameterDefinition.Name)) {
                    var existedParam = exitinParameters.Find(x => x.DefinitionInfo.Name == parameterDefinition.Name);

                    if (existedParam == null) return;

                    // Evaluated as (existing TypeBinding and instance requested) or (existing
                    // InstanceBinding and type requested). A kind mismatch returns without change.
                    if (existedParam.BindingType is TypeBinding && instance || existedParam.BindingType is InstanceBinding && !instance)
                        return;

                    // A ParameterType mismatch also returns without change or message.
                    if (existedParam.DefinitionInfo.ParameterType != parameterDefinition.ParameterType)
                        return;

                    // Categories are inserted into the binding object taken from the document,
                    // then written back with ReInsert. VariesAcrossGroups is not set on this path.
                    var ebin = existedParam.BindingType as ElementBinding;

                    // Adds only categories that are not yet bound, so repeated calls do not insert
                    // duplicates.
                    foreach (var c in categories) {
                        if(!ebin.Categories.Contains(c))
                            ebin.Categories.Insert(c);
                    }
                    document.ParameterBindings.ReInsert(existedParam.DefinitionInfo, ebin);
                } else {
                    CategorySet cats = GeneralUtils.ConvertToSet(categories);
                    // An empty category set inserts nothing and leaves the vary-between-groups
                    // flag alone.
                    if (cats.Size > 0) {
                        if (instance) {
                            document.ParameterBindings.Insert(parameterDefinition, new InstanceBinding(cats));
                        } else {
                            document.ParameterBindings.Insert(parameterDefinition, new TypeBinding(cats));
                        }
                        // Applied only on the new-binding path, after Insert has put the
                        // definition into the document.
                        SetAllowVaryBetweenGroups(parameterDefinition, document);
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Creates one definition in the named group of the given file, creating the group through
        /// the helper when needed. It does not check for an existing definition of the same name
        /// and does not bind anything. It returns null for a blank group name, a null file or
        /// definition, a missing group, or any exception.
        /// </summary>
        public static Autodesk.Revit.DB.Definition CreateDefinitionInInformationFile(DefinitionFile informationFile, string groupName, Definition paramDef) {
            Autodesk.Revit.DB.Definition result = null;
            try {
                // All three inputs are checked here, so a null result can mean bad arguments as
                // well as a failed Create.
                if (!string.IsNullOrWhiteSpace(groupName) && informationFile != null && paramDef != null) {
                    DefinitionGroup myDefinitionGroup = SharedParameterUtils.GetOrCreateGroupDefinition(informationFile, groupName);

                    if (myDefinitionGroup != null) {
                        ExternalDefinitionCreationOptions definitionOpt = new ExternalDefinitionCreationOptions(paramDef.Name, paramDef.ParameterType);
                        definitionOpt.UserModifiable = paramDef.UserModifiable;
                        definitionOpt.Visible = paramDef.Visible;
                        
                        if (paramDef.guid != Guid.Empty)
                            definitionOpt.GUID = paramDef.guid;
                        
                        if (!string.IsNullOrWhiteSpace(paramDef.Description)) {
                            definitionOpt.Description = paramDef.Description;
                        }
                        
                        result = myDefinitionGroup.Definitions.Create(definitionOpt);
                    }
                }
            } catch {
            }

            return result;
        }

        /// <summary>
        /// Same path resolution as AccessOrCreateExternalSharedParameterFile, but always passes
        /// false for the delete flag. It neither creates the file nor changes the application
        /// setting, and returns an empty string if resolution throws.
        /// </summary>
        public static string GetSharedParametersFilePath(string SharedParameterFileName, bool UseCommonFileForTools = false, bool fileNameIsFullPath = false) {
            string SharedParameterTxtPath = string.Empty;
            try {
                if (fileNameIsFullPath) {
                    SharedParameterTxtPath = SharedParameterFileName;
                } else {
                    if (UseCommonFileForTools) {
                        SharedParameterTxtPath = ApplicationData.GetFileNameInToolsFolder(SharedParameters.tools4RevitSharedFile, false);
                    } else {
                        SharedParameterTxtPath = ApplicationData.GetFileName(SharedParameterFileName, false);
                    } 
                }                
            } catch { }

            return SharedParameterTxtPath;
        }

        /// <summary>
        /// Resolves the path, creates an empty file if none exists, points the application's
        /// SharedParametersFilename at it and opens it. The setting change stays in effect after
        /// return, which is why the callers save and restore the old name. There is no try block,
        /// so exceptions go to the caller, whose catch handles them.
        /// </summary>
        public static DefinitionFile AccessOrCreateExternalSharedParameterFile(Autodesk.Revit.ApplicationServices.Application application, string SharedParameterFileName, bool DeleteIfExist, bool UseCommonFileForTools = false, bool fileNameIsFullPath = false) {
            DefinitionFile definitionFile = null;
            
            string SharedParameterTxtpath = "";
            if (fileNameIsFullPath) {
                SharedParameterTxtpath = SharedParameterFileName;
            } else {
                if (UseCommonFileForTools) {
                    SharedParameterTxtpath = ApplicationData.GetFileNameInToolsFolder(SharedParameters.tools4RevitSharedFile, false);
                } else {
                    SharedParameterTxtpath = ApplicationData.GetFileName(SharedParameterFileName, DeleteIfExist);
                }
            }
            if (!System.IO.File.Exists(SharedParameterTxtpath)) {
                // Writes an empty UTF-16 file so that OpenSharedParameterFile has an existing file
                // to open.
                File.WriteAllText(SharedParameterTxtpath, string.Empty, Encoding.Unicode);
            }
            application.SharedParametersFilename = SharedParameterTxtpath;
            // Reads whatever file the application setting now names, that is, the path set on the
            // previous line.
            definitionFile = application.OpenSharedParameterFile();

            return definitionFile;
        }
        
        /// <summary>
        /// Filled by CheckSharedParameters: the names whose binding exists with the right type and
        /// covers all requested categories. Null until that method first runs.
        /// </summary>
        public static List<string> ExistingParametersList;
        /// <summary>
        /// Filled by CheckSharedParameters. A name is added once for each missing category, so it
        /// can appear more than once.
        /// </summary>
        public static List<string> NotCreatedParameters;

        /// <summary>
        /// Classifies the requested names without binding anything. It still may create the file
        /// and the group and changes the shared file setting until the finally block. A name whose
        /// binding has the wrong type appears in neither list. Only UseCommonFileForTools is passed
        /// on, so FileName is never treated as a full path here.
        /// </summary>
        public static void CheckSharedParameters(Document document, string FileName, string GroupName, Dictionary<string, Definition> paramDefs, bool DeleteIfExistSharedParametersFile, bool UseCommonFileForTools = false) {
            ErrorMessage = "";

            ExistingParametersList = new List<string>();
            NotCreatedParameters = new List<string>();

            string OldFileName = document.Application.SharedParametersFilename;
            
            try {
                DefinitionFile myDefinitionFile = null;
                myDefinitionFile = AccessOrCreateExternalSharedParameterFile(document.Application, FileName, DeleteIfExistSharedParametersFile, UseCommonFileForTools);

                if (myDefinitionFile == null) return;               

                DefinitionGroups myDefinitionGroups = myDefinitionFile.Groups;
                DefinitionGroup myDefinitionGroup = myDefinitionGroups[GroupName];

                if (myDefinitionGroup == null) {
                    // The group is created in the file even though this method only checks.
                    myDefinitionGroups.Create(GroupName);
                    myDefinitionGroup = myDefinitionGroups[GroupName];
                }

                Dictionary<string, CategorySet> InstanceCategories = new Dictionary<string, CategorySet>();
                Dictionary<string, CategorySet> TypeCategories = new Dictionary<string, CategorySet>();
                Dictionary<string, Dictionary<int, InstanceBinding>> InstanceBindingList = new Dictionary<string, Dictionary<int, InstanceBinding>>();
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> InstanceBindingDefinitionList = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();
                Dictionary<string, Dictionary<int, TypeBinding>> TypeBindingList = new Dictionary<string, Dictionary<int, TypeBinding>>();
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> TypeBindingDefinitionList = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();

                foreach (Definition def in paramDefs.Values) {
                    if (!def.TypeBinded) {
                        InstanceCategories[def.Name] = new CategorySet();
                        InstanceBindingList[def.Name] = new Dictionary<int, InstanceBinding>();
                        InstanceBindingDefinitionList[def.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    } else {
                        TypeCategories[def.Name] = new CategorySet();
                        TypeBindingList[def.Name] = new Dictionary<int, TypeBinding>();
                        TypeBindingDefinitionList[def.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    }
                }

                DefinitionBindingMapIterator myMapIterator = document.ParameterBindings.ForwardIterator();
                
                while (myMapIterator.MoveNext()) {
                    Autodesk.Revit.DB.Binding binding = myMapIterator.Current as Autodesk.Revit.DB.Binding;

                    Autodesk.Revit.DB.Definition definition = myMapIterator.Key;
                    string bindingName = definition.Name;

                    // The maps are indexed without checking the key. An instance request for Mark
                    // combined with an existing TypeBinding named Mark throws KeyNotFound, and
                    // this catch then appends a messageWrongParameter line naming Mark.
                    try {
                        if (paramDefs.ContainsKey(bindingName)) {
                            if (binding is InstanceBinding) {
                                InstanceBinding instanceBinding = (InstanceBinding)binding;
                                foreach (Category bindingCategory in instanceBinding.Categories) {
                                    if (!InstanceCategories[bindingName].Contains(bindingCategory))
                                        InstanceCategories[bindingName].Insert(bindingCategory);
                                }
                                // Count-as-key append, so key 0 is the first binding of that name
                                // found.
                                InstanceBindingList[bindingName][InstanceBindingList[bindingName].Count] = instanceBinding;
                                InstanceBindingDefinitionList[bindingName][InstanceBindingDefinitionList[bindingName].Count] = definition;
                            } else if (binding is TypeBinding) {
                                TypeBinding typeBinding = (TypeBinding)binding;
                                foreach (Category bindingCategory in typeBinding.Categories) {
                                    if (!TypeCategories[bindingName].Contains(bindingCategory))
                                        TypeCategories[bindingName].Insert(bindingCategory);
                                }
                                TypeBindingList[bindingName][TypeBindingList[bindingName].Count] = typeBinding;
                                TypeBindingDefinitionList[bindingName][TypeBindingDefinitionList[bindingName].Count] = definition;
                            }
                        }
                    } catch { ErrorMessage = ErrorMessage + Localization.GetString("messageWrongParameter") + " '" + bindingName + "'\n"; }
                }

                foreach (Definition paramDef in paramDefs.Values) {
                    if (!paramDef.TypeBinded) {
                        if (InstanceBindingList[paramDef.Name].Count > 0) {
                            // Shows a type-mismatch warning with the requested type. The name is
                            // added to neither list.
                            if (InstanceBindingDefinitionList[paramDef.Name][0].ParameterType != paramDef.ParameterType) {
                                string msg = Localization.GetString("messageSharedParameterExistsDiferentType") + Environment.NewLine + Localization.GetString("messageSharedParameterType");
                                MessageBox.Show(string.Format(msg, paramDef.Name, paramDef.ParameterType), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            } else {
                                bool sameCat = false;
                                string bindingCat = "";
                                foreach (Category BindingCategory in paramDef.Categories) {
                                    // A missing category puts the name in NotCreatedParameters.
                                    // For example, two missing categories add it twice.
                                    if (!InstanceCategories[paramDef.Name].Contains(BindingCategory)) {
                                        bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                        sameCat = true;
                                        NotCreatedParameters.Add(paramDef.Name);
                                    }
                                }

                                // The instance pass shows no warning for missing categories. It
                                // only leaves the name out of ExistingParametersList.
                                if (!sameCat) {
                                    ExistingParametersList.Add(paramDef.Name);
                                }
                            }
                        } else {
                            // No binding of this kind exists, so the name is reported as not
                            // created.
                            NotCreatedParameters.Add(paramDef.Name);
                        }
                    }
                }

                // Type pass. Unlike the instance pass, it also warns when categories are missing,
                // listing them in the message.
                foreach (Definition paramDef in paramDefs.Values) {
                    if (paramDef.TypeBinded) {
                        if (TypeBindingList[paramDef.Name].Count > 0) {
                            if (TypeBindingDefinitionList[paramDef.Name][0].ParameterType != paramDef.ParameterType) {
                                MessageBox.Show(string.Format(Localization.GetString("messageSharedParameterExistsWrongType") + Environment.NewLine + Localization.GetString("messageSharedParameterType") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameter"), paramDef.Name, paramDef.ParameterType), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            } else {
                                bool sameCat = false;
                                string bindingCat = "";
                                foreach (Category BindingCategory in paramDef.Categories) {
                                    if (!TypeCategories[paramDef.Name].Contains(BindingCategory)) {
                                        bindingCat = bindingCat + BindingCategory.Name + Environment.NewLine;
                                        sameCat = true;
                                        NotCreatedParameters.Add(paramDef.Name);
                                    }
                                }

                                if (sameCat) {
                                    MessageBox.Show(string.Format(Localization.GetString("messageUnableToAddCategories") + Environment.NewLine + Localization.GetString("messageSharedParameterExists") + Environment.NewLine + Localization.GetString("messageDeleteSharedParameteeRerun") + Environment.NewLine + "{1}", paramDef.Name, bindingCat), Localization.GetString("messageBoxCaptionWarning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                } else {
                                    ExistingParametersList.Add(paramDef.Name);
                                }
                            }
                        } else {
                            // No TypeBinding exists for this name, so it is reported as not
                            // created.
                            NotCreatedParameters.Add(paramDef.Name);
                        }
                    }
                }
            } catch { } finally { document.Application.SharedParametersFilename = OldFileName; }
        }

        #region CreateSharedWithFileRestore
        /// <summary>
        /// Wraps CreateShared so the application's shared file setting is restored afterwards. If
        /// reading the setting throws, an empty string is written back.
        /// </summary>
        public static void CreateSharedWithFileRestore(UIApplication uiApp, string fileName, bool deleteIfExixst, string groupName, string parameterName, ParameterType parameterType, bool parameterVisible, CategorySet categories) {
            string sharedFilePath = string.Empty;
            try {
                // Read under its own try so that a failure here does not stop the creation.
                sharedFilePath = uiApp.Application.SharedParametersFilename;
            } catch { }

            CreateShared(uiApp, fileName, deleteIfExixst, groupName, parameterName, parameterType, parameterVisible, categories);

            try {
                uiApp.Application.SharedParametersFilename = sharedFilePath;
            } catch { }
        }
        #endregion

        #region CreateShared
        /// <summary>
        /// Creates or reuses one definition in the named group of the per-name ApplicationData file
        /// and binds it as an instance parameter in the active document. It leaves
        /// SharedParametersFilename pointing at that file, which the FileRestore wrapper undoes. It
        /// returns quietly if the file cannot be opened and swallows later exceptions.
        /// </summary>
        public static void CreateShared(UIApplication uiApp, string fileName, bool deleteIfExixst, string groupName, string parameterName, ParameterType parameterType, bool parameterVisible, CategorySet categories) {
            string filePath = ApplicationData.GetFileName(fileName, deleteIfExixst);
            // Writes an empty UTF-16 file when none exists, before the application is pointed at
            // it.
            if (!File.Exists(filePath)) {
                File.WriteAllText(filePath, string.Empty, Encoding.Unicode);
            }

            uiApp.Application.SharedParametersFilename = filePath;

            DefinitionFile sharedParamFile;
            try {
                sharedParamFile = uiApp.Application.OpenSharedParameterFile();
            } catch {
                return;
            }

            try {
                DefinitionGroup sharedParamGrp = sharedParamFile.Groups[groupName];
                if (sharedParamGrp == null) {
                    sharedParamGrp = sharedParamFile.Groups.Create(groupName);
                }

                // Reuses a definition of the same name in the group. Otherwise it creates one that
                // is always user-modifiable.
                Autodesk.Revit.DB.Definition oDefinition = sharedParamGrp.Definitions[parameterName];
                if (oDefinition == null) {
                    ExternalDefinitionCreationOptions eco = new ExternalDefinitionCreationOptions(parameterName, parameterType);
                    eco.UserModifiable = true;
                    eco.Visible = parameterVisible;
                    oDefinition = sharedParamGrp.Definitions.Create(eco);
                }

                // Always an instance binding. Insert is called without a ParameterGroup.
                InstanceBinding iBinding = uiApp.Application.Create.NewInstanceBinding(categories);
                uiApp.ActiveUIDocument.Document.ParameterBindings.Insert(oDefinition, iBinding);
                SetAllowVaryBetweenGroups(oDefinition, uiApp.ActiveUIDocument.Document);
            } catch {
            }
        }    
        #endregion

        /// <summary>
        /// Walks every binding in the document and turns on VariesAcrossGroups for each one whose
        /// definition matches by name, ParameterType and UnitType. It matches by value because the
        /// definition passed in may be an external file definition rather than the document's
        /// InternalDefinition. Any exception stops the walk silently. Like other document changes,
        /// it needs an open transaction.
        /// </summary>
        public static void SetAllowVaryBetweenGroups(Autodesk.Revit.DB.Definition def, Document doc) {
            try {
                DefinitionBindingMapIterator iter = doc.ParameterBindings.ForwardIterator();

                while (iter.MoveNext()) {
                    Autodesk.Revit.DB.Definition cur = iter.Key;

                    if (cur != null) {
                        // All three values must match. A same-named definition with another unit
                        // type is left alone.
                        if (cur.Name == def.Name && cur.ParameterType == def.ParameterType && cur.UnitType == def.UnitType) {
                            // Only document definitions can be InternalDefinition. Anything else
                            // makes the cast null and is skipped.
                            InternalDefinition info = cur as InternalDefinition;

                            // Skips definitions already allowed to vary, so repeated calls make no
                            // further changes.
                            if (info != null && !info.VariesAcrossGroups && doc != null) {
                                info.SetAllowVaryBetweenGroups(doc, true);
                            }
                        }
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Overload for this class's Definition. It matches only by name and ParameterType because
        /// this type carries no unit type, and it sets VariesAcrossGroups on each matching
        /// InternalDefinition.
        /// </summary>
        public static void SetAllowVaryBetweenGroups(SharedParameters.Definition def, Document doc) {
            try {
                DefinitionBindingMapIterator iter = doc.ParameterBindings.ForwardIterator();
                while (iter.MoveNext())
                {
                    Autodesk.Revit.DB.Definition cur = iter.Key;

                    if (cur != null) {
                        // Every binding that matches is updated, not just the first one found.
                        if (cur.Name == def.Name && cur.ParameterType == def.ParameterType) {
                            InternalDefinition info = cur as InternalDefinition;

                            if (info != null && !info.VariesAcrossGroups && doc != null) {
                                info.SetAllowVaryBetweenGroups(doc, true);
                            }
                        }
                    }
                }
            } catch { }
        }
    }
}
