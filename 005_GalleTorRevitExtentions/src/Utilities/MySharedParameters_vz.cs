/*
 * Ensures that a set of shared parameters exists in a shared parameter file and is bound to the
 * requested categories of a Revit document. CreateSharedParameters drives the work. It gets the
 * definition group through CreateParametersDefinitionGroup and scans the document's existing
 * bindings. CheckBindings then decides whether a second pass is needed, and
 * InsertParameterBindings adds or widens the bindings. The
 * AccessOrCreateExternalSharedParameterFile overloads point the application-wide
 * SharedParametersFilename at the file they open, so every caller shares that setting. The
 * paramDefs dictionary must be keyed by each Definition's Name, since the code uses both as the
 * same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common;

// how to create shared patameters
// http://www.revitapidocs.com/2016/d71a2fbf-d897-9d29-2772-cc93b33f1f75.htm
// http://www.revitapidocs.com/2016.2/d7ea44c7-fdcd-682b-e1a7-08fbbd5fbff5.htm

namespace GalleTor.Revit.Extentions.Utilities
{
    class MySharedParameters_vz
    {
        /// <summary>
        /// Describes one shared parameter to create and bind: its name, data type, the group it is
        /// shown under, instance or type binding, the categories it applies to and whether it is
        /// visible. Constructors that omit ParameterGroup or InstanceParameter keep the field
        /// defaults of INVALID and true.
        /// </summary>
        public class Definition
        {
            public string Name;
            public ParameterType ParameterType;
            public BuiltInParameterGroup ParameterGroup = BuiltInParameterGroup.INVALID;
            public bool InstanceParameter = true;
            public CategorySet Categories;
            public bool Visible = true;

            public Definition(string Name, ParameterType ParameterType, CategorySet Categories)
            {
                this.Name = Name;
                this.ParameterType = ParameterType;
                this.Categories = Categories;
                this.Visible = true;
            }

            public Definition(string Name, ParameterType ParameterType, CategorySet Categories, bool Visible)
            {
                this.Name = Name;
                this.ParameterType = ParameterType;
                this.Categories = Categories;
                this.Visible = Visible;
            }


            public Definition(string Name, ParameterType ParameterType, BuiltInParameterGroup ParameterGroup, CategorySet Categories, bool Visible)
            {
                this.Name = Name;
                this.ParameterType = ParameterType;
                this.ParameterGroup = ParameterGroup;
                this.Categories = Categories;
                this.Visible = Visible;
            }
            public Definition(string Name, ParameterType ParameterType, BuiltInParameterGroup ParameterGroup, bool InstanceParameter, CategorySet Categories, bool Visible)
            {
                this.Name = Name;
                this.ParameterType = ParameterType;
                this.ParameterGroup = ParameterGroup;
                this.InstanceParameter = InstanceParameter;
                this.Categories = Categories;
                this.Visible = Visible;
            }

        }

        /// <summary>
        /// Opens the shared parameter file and returns the group named GroupName in it, creating
        /// the group when the file lacks it. It returns null when the file cannot be opened. With
        /// DeleteIfExist false, it uses the overload that compares each parameter's visibility
        /// against paramDefs. Otherwise DeleteIfExist is passed on to ApplicationData.GetFileName,
        /// which chooses the path.
        /// </summary>
        private static DefinitionGroup CreateParametersDefinitionGroup(UIApplication app, string FileName, string GroupName, Dictionary<string, Definition> paramDefs, ref bool DeleteIfExist)
        {
            // Access or create the shared parameter file.
            DefinitionFile sharedParameterFile = null;

            if (!DeleteIfExist)
            {
                sharedParameterFile = AccessOrCreateExternalSharedParameterFile(app, FileName, paramDefs);
            }
            else
            {
                sharedParameterFile = AccessOrCreateExternalSharedParameterFile(app, FileName, DeleteIfExist);
            }

            if (sharedParameterFile == null)
                return null;

            // Access or create the parameter definition group.
            DefinitionGroups defGroups = sharedParameterFile.Groups;
            DefinitionGroup informationCollection = defGroups[GroupName];
            if (null == informationCollection)
            {
                defGroups.Create(GroupName);
                informationCollection = defGroups[GroupName];
            }
            return informationCollection;
        }
        /// <summary>
        /// Sets the application's shared parameter file while it works and always restores the
        /// previous file name in the finally block, even when it returns early or throws. An
        /// exception reaches the caller, except one from rebuilding the default template's parameters.
        /// </summary>
        public static void CreateSharedParameters(UIApplication app, string FileName, string GroupName, Dictionary<string, Definition> paramDefs, Document oDocument = null, bool RecreateParameterList = true)
        {
            string oldSharedParameterFileName = app.Application.SharedParametersFilename;

            try
            {
                FormProgressThread.ProgressComment("Creating shared parameters file");

                // Starts false and is set true at most once below, so the file and group are
                // opened at most twice.
                bool DeleteIfExist = false;
                // Set when a binding is inserted or widened; only then is the default template
                // updated at the end.
                bool NewParameterIsCreated = false;

                DefinitionGroup oDefGroup = null;

                Dictionary<string, CategorySet> pCatsBinded = new Dictionary<string, CategorySet>();

                Dictionary<string, Dictionary<int, ElementBinding>> pBindings;
                Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> pDefs;
                // Makes at most two passes. The first uses the existing file. If CheckBindings
                // finds a parameter of the right type that lacks a requested category, the loop
                // runs again with DeleteIfExist true, and that second pass always breaks.
                while (true)
                {
                    // Access or create the parameter definition group.
                    oDefGroup = CreateParametersDefinitionGroup(app, FileName, GroupName, paramDefs, ref DeleteIfExist);

                    if (oDefGroup == null)
                        return;

                    // Find if the shared parameter is already in a BindingMap

                    pCatsBinded = new Dictionary<string, CategorySet>();

                    pBindings = new Dictionary<string, Dictionary<int, ElementBinding>>();
                    pDefs = new Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>>();

                    // Every requested name gets empty entries up front, so the lookups below never
                    // miss for a requested name. An entry with count 0 means the parameter is not
                    // bound yet.
                    foreach (var oParameterDef in paramDefs.Values)
                    {
                        pCatsBinded[oParameterDef.Name] = new CategorySet();

                        pBindings[oParameterDef.Name] = new Dictionary<int, ElementBinding>();
                        pDefs[oParameterDef.Name] = new Dictionary<int, Autodesk.Revit.DB.Definition>();
                    }

                    FormProgressThread.ProgressComment("Checking shared parameters");

                    DefinitionBindingMapIterator iter = null;

                    // With no document given, the active UI document is scanned here and is also
                    // the one modified later.
                    if (oDocument == null)
                        iter = app.ActiveUIDocument.Document.ParameterBindings.ForwardIterator();
                    else
                        iter = oDocument.ParameterBindings.ForwardIterator();

                    while (iter.MoveNext())
                    {
                        Binding binding = iter.Current as Binding;
                        Autodesk.Revit.DB.Definition def = iter.Key;

                        string sDefName = def.Name;
                        // Matching is by definition name only, so any bound definition with a
                        // requested name counts, wherever it came from. Bindings of other names
                        // are skipped.
                        if (paramDefs.ContainsKey(sDefName))
                        {
                            if (binding is ElementBinding)
                            {
                                ElementBinding eb = binding as ElementBinding;

                                // The categories of all bindings found under one name are merged
                                // into one set without duplicates.
                                foreach (Category cat in eb.Categories)
                                {
                                    if (!pCatsBinded[sDefName].Contains(cat))
                                    {
                                        pCatsBinded[sDefName].Insert(cat);
                                    }
                                }

                                // Using the current count as the key stores the matches under 0,
                                // 1, 2 in iterator order. For example, a second binding found for
                                // Width goes under key 1, and key 0 always holds the first one
                                // found.
                                pBindings[sDefName][pBindings[sDefName].Count] = binding as ElementBinding;
                                pDefs[sDefName][pDefs[sDefName].Count] = def;
                            }
                        }
                    }

                    FormProgressThread.ProgressComment("Creating shared parameters");

                    if (DeleteIfExist || CheckBindings(paramDefs, pBindings, pDefs, pCatsBinded))
                        break;

                    DeleteIfExist = true;
                }

                // For each requested parameter, an existing binding only has its type checked and
                // its missing categories added; a parameter with no binding gets a new one.
                foreach (Definition paramDef in paramDefs.Values)
                {
                    if (pBindings[paramDef.Name].Count > 0)
                    {
                        // Only the first binding found for the name is checked for type. On a
                        // mismatch, a message is shown and that parameter is left as it is.
                        if (pDefs[paramDef.Name][0].ParameterType != paramDef.ParameterType)
                        {
                            Microsoft.VisualBasic.Interaction.MsgBox("Shared parameter '" + paramDef.Name + "' already exists and has a wrong type.\r\n'" + paramDef.Name + "' must be type of '" + paramDef.ParameterType + "'.\r\nDelete this parameter and run configuration one more time.", Microsoft.VisualBasic.MsgBoxStyle.Exclamation, "Error");
                        }
                        else
                        {
                            bool NeedUpdate = false;
                            string sAddNotFoundCats = "";
                            // This is the same object as the list entry, not a copy, so replacing
                            // Categories below changes the caller's definition to the bound and
                            // missing categories.
                            Definition tParamDef = paramDef;

                            // Example: requested Walls and Doors with only Walls bound gives
                            // pCatsNotFound = {Doors}. After the bound categories are added below,
                            // it becomes {Walls, Doors}, and the message lists Doors.
                            var pCatsNotFound = app.Application.Create.NewCategorySet();
                            foreach (Category cat in paramDef.Categories)
                            {
                                if (!pCatsBinded[paramDef.Name].Contains(cat))
                                {
                                    sAddNotFoundCats += cat.Name + "\r\n";
                                    NeedUpdate = true;

                                    pCatsNotFound.Insert(cat);
                                }
                            }

                            if (NeedUpdate)
                            {
                                // OK stays false when InsertParameterBindings throws or returns
                                // false, so in either case the finally block shows the message.
                                bool OK = false;

                                try
                                {
                                    foreach (Category cat in pCatsBinded[paramDef.Name])
                                        pCatsNotFound.Insert(cat);
                                    tParamDef.Categories = pCatsNotFound;

                                    // The missing categories are bound together with those
                                    // already bound, since the binding is replaced as a whole.
                                    OK = InsertParameterBindings(app, oDocument, oDefGroup, tParamDef);
                                    // Set whenever the insert call returns, whatever its result.
                                    NewParameterIsCreated = true;
                                }
                                catch (Exception)
                                {
                                }
                                finally
                                {
                                    if (!OK)
                                        Microsoft.VisualBasic.Interaction.MsgBox("Unable to add categories to existing shared parameter.\r\nShared parameter '" + paramDef.Name + "' already exists.\r\n\r\nDelete parameter and run configuration one more time or add these categories to parameter:\r\n" + sAddNotFoundCats, Microsoft.VisualBasic.MsgBoxStyle.Exclamation, "Error");
                                }
                            }
                        }
                    }
                    else
                    {
                        // A parameter with no existing binding is created in the group if needed
                        // and bound to its requested categories.
                        InsertParameterBindings(app, oDocument, oDefGroup, paramDef);
                        NewParameterIsCreated = true;
                    }
                }

                FormProgressThread.ProgressComment("");

                try
                {
                    #region Recreate ExternalParameter file
                    // The default template is updated only after something changed in the active
                    // document. The nested call passes a document, so it does not repeat this
                    // step.
                    if (RecreateParameterList)
                    {
                        if (NewParameterIsCreated && oDocument == null)
                        {
                            var file = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                            // Swaps the executable's extension for ini: a path ending in app.exe
                            // becomes one ending in app.ini, because LastIndexOf keeps the dot.
                            // The template path read from it is taken relative to that folder.
                            file = file.Substring(0, file.LastIndexOf(".") + 1) + "ini";

                            if (System.IO.File.Exists(file))
                            {
                                IniReader ini = new IniReader(file);
                                string tmpS = ini.ReadString("Directories", "DefaultTemplate", "");
                                if (!string.IsNullOrEmpty(tmpS))
                                {
                                    // Path.Combine returns tmpS unchanged when it is already an
                                    // absolute path.
                                    tmpS = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), tmpS);
                                    if (System.IO.File.Exists(tmpS))
                                    {
                                        // The template is opened as a new project document and
                                        // receives the same parameters through a recursive call,
                                        // then is closed without saving. The recursive call
                                        // restores the file name it found on entry, and this
                                        // call's finally block then restores the original one.
                                        oDocument = app.Application.NewProjectDocument(tmpS);
                                        CreateSharedParameters(app, FileName, GroupName, paramDefs, oDocument);
                                        oDocument.Close(false);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {

                }
            }
            finally
            {
                app.Application.SharedParametersFilename = oldSharedParameterFileName;
            }
        }

        /// <summary>
        /// Returns false as soon as any parameter that is already bound with the requested type
        /// lacks one of its requested categories, and true otherwise. Parameters not bound yet, or
        /// bound with another type, do not affect the result. Example: Width requested for Walls
        /// and Doors but bound only to Walls gives false.
        /// </summary>
        private static bool CheckBindings(Dictionary<string, Definition> paramDefs, Dictionary<string, Dictionary<int, ElementBinding>> pBindings, Dictionary<string, Dictionary<int, Autodesk.Revit.DB.Definition>> pDefs, Dictionary<string, CategorySet> pCatsBinded)
        {
            //Check if all parameters and categories is already connected
            foreach (Definition paramDef in paramDefs.Values)
            {
                if (pBindings[paramDef.Name].Count > 0 && pDefs[paramDef.Name][0].ParameterType == paramDef.ParameterType)
                {
                    bool NeedUpdate = false;
                    string sAddNotFoundCats = "";
                    foreach (Category cat in paramDef.Categories)
                    {
                        if (!pCatsBinded[paramDef.Name].Contains(cat))
                        {
                            sAddNotFoundCats += cat.Name + "\r\n";
                            NeedUpdate = true;
                        }
                    }

                    if (NeedUpdate)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the definition named paramDef.Name in the group, or creates it as user-modifiable
        /// with paramDef's visibility. It then binds the definition to paramDef.Categories as an
        /// instance or type binding under ParameterGroup, in doc or in the active document when doc
        /// is null. It returns whether the insert or the reinsert succeeded.
        /// </summary>
        private static bool InsertParameterBindings(UIApplication app, Document doc, DefinitionGroup informationCollection, Definition paramDef)
        {
            Autodesk.Revit.DB.Definition def = informationCollection.Definitions[paramDef.Name];
            if (null == def)
            {
                //Create a new option 
                ExternalDefinitionCreationOptions option = new ExternalDefinitionCreationOptions(paramDef.Name, paramDef.ParameterType);
                option.UserModifiable = true;
                option.Visible = paramDef.Visible;

                // Create the definition in this group. 
                def = informationCollection.Definitions.Create(option);
            }

            ElementBinding binding = null;

            if (paramDef.InstanceParameter)
            {
                binding = app.Application.Create.NewInstanceBinding(paramDef.Categories);
            }
            else
            {
                binding = app.Application.Create.NewTypeBinding(paramDef.Categories);
            }

            bool RetValue = false;

            if (doc == null)
                RetValue = app.ActiveUIDocument.Document.ParameterBindings.Insert(def, binding, paramDef.ParameterGroup);
            else
                RetValue = doc.ParameterBindings.Insert(def, binding, paramDef.ParameterGroup);

            // Insert returns false when the definition is already bound; ReInsert then replaces
            // that binding with the new one.
            if (!RetValue)
                RetValue = (doc ?? app.ActiveUIDocument.Document).ParameterBindings.ReInsert(def, binding, paramDef.ParameterGroup);

            return RetValue;
        }

        /// <summary>
        /// Resolves the name with the flag false, creates an empty Unicode file when none exists,
        /// makes it the application's shared parameter file and opens it. The application-wide file
        /// name stays changed after this returns.
        /// </summary>
        public static DefinitionFile AccessOrCreateExternalSharedParameterFile(Autodesk.Revit.ApplicationServices.Application app, string SharedParameterFileName)
        {
            DefinitionFile sharedParameterFile = null;

            // Attempt to access an external shared parameter file.
            // If the file does not exist then create it.
            string fullFileName = ApplicationData.GetFileName(SharedParameterFileName, false);

            var computer = new Microsoft.VisualBasic.Devices.Computer();

            if (!computer.FileSystem.FileExists(fullFileName))
            {
                /// Weird but a file can not be created with the CreateFile method of the Revit API
                computer.FileSystem.WriteAllText(fullFileName, string.Empty, false, System.Text.Encoding.Unicode);
            }

            // Assign the file
            app.SharedParametersFilename = fullFileName;

            // Return the external shared parameter file object.
            sharedParameterFile = app.OpenSharedParameterFile();
            return sharedParameterFile;
        }

        /// <summary>
        /// Same steps as the Application overload, but DeleteIfExist is passed to
        /// ApplicationData.GetFileName, which decides the path used.
        /// </summary>
        public static DefinitionFile AccessOrCreateExternalSharedParameterFile(UIApplication app, string SharedParameterFileName, bool DeleteIfExist)
        {
            DefinitionFile sharedParameterFile = null;

            // Attempt to access an external shared parameter file.
            // If the file does not exist then create it.
            string fullFileName = ApplicationData.GetFileName(SharedParameterFileName, DeleteIfExist);

            var computer = new Microsoft.VisualBasic.Devices.Computer();

            if (!computer.FileSystem.FileExists(fullFileName))
            {
                /// Weird but a file can not be created with the CreateFile method of the Revit API
                computer.FileSystem.WriteAllText(fullFileName, string.Empty, false, System.Text.Encoding.Unicode);
            }

            // Assign the file
            app.Application.SharedParametersFilename = fullFileName;

            // Return the external shared parameter file object.
            sharedParameterFile = app.Application.OpenSharedParameterFile();
            return sharedParameterFile;
        }

        /// <summary>
        /// Same steps, but an existing file is scanned first. If a listed parameter's visibility
        /// flag in the file differs from the requested Visible value, the name is resolved again
        /// with the flag true and that file is emptied, so the group and definitions are later
        /// created in an empty file.
        /// </summary>
        public static DefinitionFile AccessOrCreateExternalSharedParameterFile(UIApplication app, string SharedParameterFileName, Dictionary<string, Definition> paramDefs)
        {
            DefinitionFile sharedParameterFile = null;

            // Attempt to access an external shared parameter file.
            // If the file does not exist then create it.
            string fullFileName = ApplicationData.GetFileName(SharedParameterFileName, false);
            
            var computer = new Microsoft.VisualBasic.Devices.Computer();
            if (!computer.FileSystem.FileExists(fullFileName))
            {
                /// Weird but a file can not be created with the CreateFile method of the Revit API
                computer.FileSystem.WriteAllText(fullFileName, string.Empty, false, System.Text.Encoding.Unicode);
            }
            else
            {
                bool Parameters = false;
                System.IO.StreamReader sr = new System.IO.StreamReader(fullFileName);
                string sr_line = null;

                do
                {
                    sr_line = sr.ReadLine();

                    if (sr_line == null)
                        break;

                    // Only lines after the *PARAM header are parsed; the header check comes after
                    // this block, so the header line itself is not read as data.
                    if (Parameters == true)
                    {
                        string[] aFields = sr_line.Split("\t".ToCharArray());

                        // Only rows with exactly seven tab-separated fields are read. The third
                        // field is the name and the seventh the visibility flag, where 1 means
                        // visible and any other number is treated as hidden.
                        if (aFields.Length == 7)
                        {
                            bool IsVisible = false;

                            int nVisible = Convert.ToInt32(aFields[6]);

                            if (nVisible == 0)
                                IsVisible = false;
                            else if (nVisible == 1)
                                IsVisible = true;

                            string sParameterName = aFields[2];
                            if (paramDefs.ContainsKey(sParameterName))
                            {
                                // Example: a row for a listed name with flag 0, while its
                                // Definition has Visible true, stops the scan and empties the
                                // file.
                                if (IsVisible != paramDefs[sParameterName].Visible)
                                {
                                    sr.Close();
                                    fullFileName = ApplicationData.GetFileName(SharedParameterFileName, true);

                                    computer.FileSystem.WriteAllText(fullFileName, string.Empty, false, System.Text.Encoding.Unicode);
                                    break;
                                }
                            }

                        }
                    }

                    // The header match ignores case, so a line starting with *param also opens the
                    // data section.
                    if (sr_line.Substring(0, 6).ToUpper() == "*PARAM")
                    {
                        Parameters = true;
                    }

                } while (sr_line != null);
                sr.Close();
            }

            // Assign the file
            app.Application.SharedParametersFilename = fullFileName;

            // Return the external shared parameter file object.
            sharedParameterFile = app.Application.OpenSharedParameterFile();
            return sharedParameterFile;
        }

    }
}
