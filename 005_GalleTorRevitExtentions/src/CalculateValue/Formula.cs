/*
 * Holds a parameter formula and evaluates it in one of three ways: as a single constant, as a text
 * expression compiled by JITCalculator, or as a numeric formula computed by a temporary copy of a
 * family document through FamilyManager.SetFormula. CreateFormula turns text into FormulaElements:
 * numbers become API-unit doubles, operators stay strings and known names become ParameterInfo
 * objects. GenerateFormula and GenerateTextFormula turn those elements back into text. The
 * instance CalculateFormulaForElements collects each element's input values and passes them to the
 * static overload, which sets them in the family copy one element at a time and reads the results;
 * the instance method then writes those results into the project document. Each family evaluation
 * copies the family file at pathForTmpFamilyToOpen, rolls its transaction back and closes the copy
 * unsaved. CalculateNumericalFormulaInsideFamily1 differs: it first saves its changes into the
 * file at that path, then evaluates a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalleTor.ElementExtentions;
using GalleTor.Utilities;
using System.Windows;
using Autodesk.Revit.DB;
using GalleTor.Revit.UnitUtilities;
using GalleTor.ElementUtils;
using Autodesk.Revit.Exceptions;
using GalleTor.Revit.Extentions.Utilities;
using System.IO;
using GalleTor.Revit.Extentions.Common.Controls.DataReader;
using System.Text.RegularExpressions;
using GalleTor.Revit.Extentions.Common;

namespace GalleTor.Revit.Extentions.CalculateValue
{
   /// <summary>
   /// Instances are mutable: GenerateFormula rewrites formulaTXT, and the evaluation methods read
   /// formulaTXT, FormulaParts and FormulaElements when called, so all three must describe the same
   /// formula.
   /// </summary>
   public class Formula
   {
      /// <summary>
      /// The text given to SetFormula after trimming; GenerateFormula replaces it whenever it
      /// rebuilds a non-blank text.
      /// </summary>
      public string formulaTXT = string.Empty;

      /// <summary>
      /// When true, SingleValueApi (in API units) is what Equals compares and what
      /// CalculateFormulaForElements writes to every element, and FormulaElements is not consulted.
      /// </summary>
      public bool SimpleDoubleFormula;
      public double SingleValue;
      public double SingleValueApi;

      /// <summary>
      /// Tokens supplied by the caller; the parts-based CreateFormula puts exactly one
      /// FormulaElements entry at each token's index, and GenerateTextFormula and the instance
      /// CalculateFormulaForElements index FormulaParts with the element index on that basis. The
      /// text-based CreateFormula leaves it null.
      /// </summary>
      public string[] FormulaParts;
      public bool ContainsParameters;
      /// <summary>
      /// Mixed list whose entries are a double (a number already converted to API units), a string
      /// (an operator or an unresolved token) or a ParameterInfo (a parameter the formula reads);
      /// every consumer branches on the runtime type.
      /// </summary>
      public List<object> FormulaElements;

      public Formula()
      {
         
      }

      public Formula(string formula)
      {
         this.formulaTXT = formula;
      }

      /// <summary>
      /// Two simple formulas are equal when their API values match by IsDoublesEqual. Two
      /// non-simple formulas are compared token by token, and when both have null tokens, as after
      /// the text-based CreateFormula, their untrimmed texts must be identical. A simple and a
      /// non-simple formula are never equal, and null or non-Formula objects give false.
      /// </summary>
      public override bool Equals(object obj)
      {
         bool ret = false;

         if (obj != null && obj is Formula)
         {
            Formula f = obj as Formula;

            if (f != null)
            {
               if (this.SimpleDoubleFormula && f.SimpleDoubleFormula)
               {
                  if (this.SingleValueApi.IsDoublesEqual(f.SingleValueApi))
                  {
                     ret = true;
                  }
               }
               else
               {
                  if (!this.SimpleDoubleFormula && !f.SimpleDoubleFormula)
                  {
                     return CheckFormulaParts(this.FormulaParts, f.FormulaParts) && (this.FormulaParts != null || this.formulaTXT == f.formulaTXT);
                  }
               }
            }
         }

         return ret;
      }

      /// <summary>
      /// Arrays match when both are null, or when they have the same length and each pair of tokens
      /// is equal after trimming, so "a " and " a" compare equal. One null array or a length
      /// mismatch gives false, and two empty arrays count as equal.
      /// </summary>
      private bool CheckFormulaParts(string[] formulaParts, string[] formulaParts2)
      {
         bool ret = false;
         try
         {
            if (formulaParts != null && formulaParts2 != null && formulaParts.Count() == formulaParts2.Count())
            {
               ret = true;

               if (formulaParts.Count() > 0)
               {
                  for (int i = 0; i < formulaParts.Count(); i++)
                  {
                     if (formulaParts[i].Trim() != formulaParts2[i].Trim())
                     {
                        ret = false;
                        break;
                     }
                  }
               }
            }
            else
            {
               if (formulaParts == null && formulaParts2 == null)
               {
                  ret = true;
               }
            }
         }
         catch
         {

         }

         return ret;
      }

      /// <summary>
      /// Compares two element lists pair by pair: ParameterInfo pairs by IsEqual, strings after
      /// trimming, doubles by IsDoublesEqual. Any pair of differing runtime types, or a null entry,
      /// makes the lists unequal. Both lists null gives true, while one null list or differing
      /// counts gives false.
      /// </summary>
      private bool CheckFormulaElements(List<object> formulaElements, List<object> formulaElements2)
      {
         bool ret = true;
         try
         {
            if (formulaElements == null && formulaElements2 == null)
            {
               ret = true;
            }
            else if (formulaElements != null && formulaElements2 != null && formulaElements.Count == formulaElements2.Count)
            {
               for (int i = 0; i < formulaElements.Count; i++)
               {
                  bool bad = false;
                  
                  if(formulaElements[i] is ParameterInfo && formulaElements2[i] is ParameterInfo)
                  {
                     ParameterInfo pr1 = formulaElements[i] as ParameterInfo;
                     ParameterInfo pr2 = formulaElements2[i] as ParameterInfo;

                     if (pr1 != null && pr2 != null)
                     {
                        if (!pr1.IsEqual(pr2))
                        {
                           bad = true;
                        }
                     }
                     else
                     {
                        bad = true;
                     }
                  }
                  else if(formulaElements[i] is string && formulaElements2[i] is string)
                  {
                     if (((string)formulaElements[i]).Trim() != ((string)formulaElements2[i]).Trim())
                     {
                        bad = true;
                     }
                  }
                  else if (formulaElements[i] is double && formulaElements2[i] is double)
                  {
                     if (!((double)formulaElements[i]).IsDoublesEqual(((double)formulaElements2[i])))
                     {
                        bad = true;
                     }
                  }
                  else
                  {
                     bad = true;
                  }

                  if (bad)
                  {
                     ret = false;
                     break;
                  }
               }
            }
            else
            {
               ret = false;
            }
         }
         catch
         {

         }

         return ret;
      }

      /// <summary>
      /// Builds the expression that JITCalculator evaluates for a text target. Each ParameterInfo
      /// entry is replaced by the element's current value string for that parameter, wrapped in
      /// double quotes, and each other entry by the token at the same index. Returns an empty
      /// string when an argument is null or the element lacks a referenced parameter, and callers
      /// treat a blank result as nothing to compute.
      /// </summary>
      internal string GenerateTextFormula(ParameterInfo parameterInfo, Element element)
      {
         string ret = string.Empty;
         if (parameterInfo != null && element != null)
         {
            try
            {
               string helper = string.Empty;

               string[] helperArray = null;
               string formulaText = this.formulaTXT;
               
               // Fills helper from the formula text. The pieces made by splitting helper on the
               // backslash are used below instead of FormulaParts only when their count equals the
               // number of tokens.
               CommonForCalculateValue.AddDoubleSlashesForMathSignsNew(formulaText, ref helper);
                  
               helperArray = helper.Split('\\');
               CommonForCalculateValue.ReplaceRepeatedSignsInFormula(ref formulaText);
                  


               if (this.FormulaElements != null)
               {
                  // j walks the tokens in step with FormulaElements, so it advances for every
                  // entry, parameter or not, to keep the index alignment.
                  int j = 0;
                  foreach (var formulaElement in this.FormulaElements)
                  {
                     if (formulaElement is ParameterInfo)
                     {
                        ParameterInfo pInfo = formulaElement as ParameterInfo;
                        if (pInfo != null)
                        {
                           Parameter paramter = ParameterInfo.GetParameter(element, pInfo);

                           if (paramter == null)
                           {
                              // A missing parameter makes the whole expression unusable, so the
                              // partial text is dropped.
                              return string.Empty;
                           }
                           
                           // Quoting turns the value into a string literal: a Mark of A1 is
                           // emitted as "A1", so tokens Mark, + and "_1" become "A1"+"_1".
                           ret += "\"" + ParameterUtils.GetParameterValueString(paramter, true) + "\"";
                        }
                     }
                     else
                     {
                        if (helperArray != null && helperArray.Count() == this.FormulaParts.Count())
                        {
                           ret += helperArray[j];
                        }
                        else
                        {
                           ret += this.FormulaParts[j];
                        }
                        
                     }

                     j++;
                  }
               }
            }
            catch
            {

            }
         }

         return ret;
      }

      /// <summary>
      /// Rebuilds formula text from FormulaElements. Doubles are converted from API units to the
      /// selected parameter's display unit and rounded to two decimals, strings are appended
      /// unchanged, and each ParameterInfo is replaced by the Name of the first dictionary value it
      /// IsEqual to. If any parameter has no match, the result is empty and formulaTXT keeps its
      /// old text.
      /// </summary>
      internal string GenerateFormula(ParameterInfo selectedParameter, Dictionary<string, ParameterInfo> parameters)
      {
         string ret = string.Empty;

         try
         {
            if (this.FormulaElements != null)
            {
               foreach (var formulaElement in this.FormulaElements)
               {
                  if (formulaElement is double)
                  {
                     // Rounding to two places means a display value of 3.14159 is written as 3.14.
                     // The double is appended with the current culture's number format.
                     double d = Math.Round(MyUnit.CovertFromAPI(selectedParameter.DisplayUnitType, (double)formulaElement), 2);

                     ret = ret + d;
                  }
                  else if (formulaElement is string)
                  {
                     ret = ret + (string)formulaElement;
                  }
                  else if (formulaElement is ParameterInfo)
                  {
                     ParameterInfo info = formulaElement as ParameterInfo;

                     bool found = false;
                     if (info != null)
                     {
                        if (parameters != null)
                        {
                           foreach (KeyValuePair<string, ParameterInfo> item in parameters)
                           {
                              if (item.Value != null && info.IsEqual(item.Value))
                              {
                                 ret = ret + item.Value.Name;
                                 found = true;
                                 break;
                              }
                           }
                        }
                     }

                     // Stops at the first parameter that has no match. Clearing ret makes the
                     // caller see a failed rebuild, not a formula with a name missing.
                     if (!found)
                     {
                        ret = string.Empty;
                        break;
                     }
                  }
               }
            }
         }
         catch
         {

         }

         if (!string.IsNullOrWhiteSpace(ret))
         {
            this.formulaTXT = ret;
         }
         return ret;
      }

      /// <summary>
      /// Turns tokens into a Formula with one FormulaElements entry per token, in order. A token
      /// that is one of the math characters after trimming is kept as its untrimmed string; any
      /// other token is resolved by GetApropriateObjectForFormulaPart. ContainsParameters ends true
      /// if at least one token named a parameter. formulaParts must not be null, since its count is
      /// read directly.
      /// </summary>
      public static Formula CreateFormula(ParameterInfo selectedParameter, string formula, string[] formulaParts, Dictionary<string, ParameterInfo> parameters)
      {
         var formulaInfo = new Formula();

         formulaInfo.formulaTXT = formula;
         formulaInfo.FormulaParts = formulaParts;

         formulaInfo.FormulaElements = new List<object>();

         List<string> mathChars = CommonForCalculateValue.GetMathChars();

         for (int i = 0; i < formulaParts.Count(); i++)
         {
            string txt = formulaParts[i];

            if (mathChars.Contains(txt.Trim()))
            {
               formulaInfo.FormulaElements.Add(txt);
            }
            else
            {
               bool containsParameter = false;
               object obj = GetApropriateObjectForFormulaPart(selectedParameter, txt, parameters, ref containsParameter);

               formulaInfo.FormulaElements.Add(obj);

               if (!formulaInfo.ContainsParameters && containsParameter)
               {
                  formulaInfo.ContainsParameters = true;
               }
            }
         }

         return formulaInfo;
      }

      /// <summary>
      /// Resolves one non-operator token. If the trimmed token parses as a double, it is read as a
      /// value in the selected parameter's display unit and stored as its API-unit equivalent. If
      /// the trimmed token is a key of parameters, the matching ParameterInfo is stored. Anything
      /// else is kept as the original untrimmed string. selectedParameter is dereferenced only for
      /// numeric tokens.
      /// </summary>
      private static object GetApropriateObjectForFormulaPart(ParameterInfo selectedParameter, string part, Dictionary<string, ParameterInfo> parameters, ref bool containsParameter)
      {
         object ret = 0.0;

         double d = 0.0;
         if (double.TryParse(part.Trim(), out d))
         {
            double apiValue = MyUnit.CovertToAPI(d, selectedParameter.DisplayUnitType);
            ret = apiValue;
         }
         else
         {
            if (parameters != null && parameters.ContainsKey(part.Trim()))
            {
               ret = parameters[part.Trim()];
               if (!containsParameter)
               {
                  containsParameter = true;
               }
            }
            else
            {
               ret = part;
            }
         }

         return ret;
      }

      /// <summary>
      /// Evaluates the formula in two stages. First it opens the file at pathForTmpFamilyToOpen
      /// itself, makes sure the target and every referenced parameter exist, stores each double
      /// parameter's ApiValueDouble, commits, and saves the file on close. Then it copies that
      /// file, sets the formula on the copy, and reads the target's double value into
      /// calculationResult. Returns false when the copy fails or the formula is rejected; a
      /// rejection is also shown to the user.
      /// </summary>
      internal bool CalculateNumericalFormulaInsideFamily1(Document doc, string pathForTmpFamilyToOpen, ParameterInfo mainParameterForCheck, Formula formulaForCheck, ref object calculationResult)
      {
         bool ret = true;
         
         var f = doc.Application.OpenDocumentFile(pathForTmpFamilyToOpen);

         Transaction t = new Transaction(f);
         
         t.Start(GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentDisplayName());


         // Assigns the target's DisplayUnitType to the FormatOptions of its unit type; a parameter
         // type that maps to UT_Undefined is skipped.
         if (mainParameterForCheck.ParameterType != ParameterType.Invalid)
         {
            Units units = f.GetUnits();
            
            UnitType ut = UnitTypeEnumerator.GetUnitType(mainParameterForCheck.ParameterType);
            if ((int)ut != (int)Autodesk.Revit.DB.UnitType.UT_Undefined)
            {
               FormatOptions options = units.GetFormatOptions(ut);
               options.DisplayUnits = mainParameterForCheck.DisplayUnitType;
            }
         }


         FamilyManager fm = f.FamilyManager;

         FamilyParameter familyParameter = ParameterUtils.GetParameter(fm, mainParameterForCheck.Name);

         if (familyParameter == null)
         {
            familyParameter = ParameterUtils.AddParameter(fm, mainParameterForCheck.Name, mainParameterForCheck.ParameterGroup, mainParameterForCheck.ParameterType, mainParameterForCheck.Instance);
         }

         foreach (var formulaElement in this.FormulaElements)
         {
            if (formulaElement != null && formulaElement is ParameterInfo)
            {
               ParameterInfo pr = formulaElement as ParameterInfo;

               if (pr != null)
               {
                  FamilyParameter fp = ParameterUtils.GetParameter(fm, pr.Name);

                  if (fp == null)
                  {
                     fp = ParameterUtils.AddParameter(fm, pr.Name, pr.ParameterGroup, pr.ParameterType, pr.Instance);
                  }

                  if (fp != null && fp.StorageType == StorageType.Double)
                  {
                     ParameterUtils.Set(fm, fp, pr.ApiValueDouble);

                  }
               }
            }
         }

         t.Commit();


         // Close(true) saves the committed values into the file at pathForTmpFamilyToOpen, so the
         // copy made next starts with them.
         f.Close(true);

         try
         {
            // The copy's path comes from ApplicationData.GetFileName with the template's file name
            // and FileExistsAction.Delete. The same call is repeated after the copy is closed,
            // with its result ignored.
            string f2name = ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);
            if (InputOutputUtilities.CopyFile(pathForTmpFamilyToOpen, f2name))
            {
               var f2 = doc.Application.OpenDocumentFile(f2name);

               Transaction t2 = new Transaction(f2);

               t2.Start(GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentDisplayName());

               FamilyManager fm2 = f2.FamilyManager;

               FamilyParameter familyParameter2 = ParameterUtils.GetParameter(fm2, mainParameterForCheck.Name);

               try
               {
                  string formula = this.formulaTXT.Trim();

                  fm2.SetFormula(familyParameter2, formula);
                  // Reading right after SetFormula gives the value computed for the current type;
                  // the AsValueString result is discarded.
                  calculationResult = fm2.CurrentType.AsDouble(familyParameter2);
                  fm2.CurrentType.AsValueString(familyParameter2);
               }
               catch(Autodesk.Revit.Exceptions.InvalidOperationException ex)
               {
                  // Both catch blocks act the same way: whatever exception type the formula
                  // raises, progress is hidden, the formula is shown with the exception message,
                  // and the method returns false.
                  ProgressUtilities.Hide();
                  ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), this.formulaTXT, ex.Message));
                  ret = false;
               }
               catch (Exception ex)
               {
                  ProgressUtilities.Hide();
                  ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), this.formulaTXT, ex.Message));
                  ret = false;
               }

               // Rolling back t2 leaves the copy untouched, and it is closed without saving
               // because only the value read above is needed.
               t2.RollBack();


               f2.Close(false);
            }
            else
            {
               ret = false;
            }
         }
         catch
         {

         }
         
         ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);

         return ret;
      }

      /// <summary>
      /// Does the same evaluation as CalculateNumericalFormulaInsideFamily1, but entirely on a
      /// copy. Target and referenced parameters are ensured; double parameters receive
      /// ApiValueDouble and the others receive Value as a value string. Then the formula is set and
      /// the target is read as a double into calculationResult. The transaction is rolled back and
      /// the copy closed unsaved. Returns false if the copy is not on disk, the formula is
      /// rejected, or any step throws.
      /// </summary>
      internal bool CalculateNumericalFormulaInsideFamily(Document doc, string pathForTmpFamilyToOpen, ParameterInfo mainParameterForCheck, Formula formulaForCheck, ref object calculationResult)
      {
         bool ret = true;

         Transaction t = null;
         Document f2 = null;
         try
         {
            string f2name = ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);
            
            InputOutputUtilities.CopyFile(pathForTmpFamilyToOpen, f2name);

            if (File.Exists(f2name))
            {
               f2 = doc.Application.OpenDocumentFile(f2name);
            
               t = new Transaction(f2);
               t.Start(GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentDisplayName());

               try
               {
                  // Plain numbers, Yes/No, URL and text parameters are left out of the unit
                  // adjustment. Any exception here is ignored, so a unit lookup failure does not
                  // stop the evaluation.
                  if (mainParameterForCheck.ParameterType != ParameterType.Invalid && mainParameterForCheck.ParameterType != ParameterType.YesNo && mainParameterForCheck.ParameterType != ParameterType.Number &&
                     mainParameterForCheck.ParameterType != Autodesk.Revit.DB.ParameterType.URL && mainParameterForCheck.ParameterType != ParameterType.Text)
                  {
                     Units units = f2.GetUnits();

                     UnitType ut = UnitTypeEnumerator.GetUnitType(mainParameterForCheck.ParameterType);
                     if ((int)ut != (int)Autodesk.Revit.DB.UnitType.UT_Undefined)
                     {
                        FormatOptions options = units.GetFormatOptions(ut);
                        options.DisplayUnits = mainParameterForCheck.DisplayUnitType;
                     }
                  }
               }
               catch
               { }

               FamilyManager fm = f2.FamilyManager;

               FamilyParameter familyParameter = ParameterUtils.GetParameter(fm, mainParameterForCheck.Name);

               if (familyParameter == null)
               {
                  familyParameter = ParameterUtils.AddParameter(fm, mainParameterForCheck.Name, mainParameterForCheck.ParameterGroup, mainParameterForCheck.ParameterType, mainParameterForCheck.Instance);
               }

               foreach (var formulaElement in this.FormulaElements)
               {
                  if (formulaElement != null && formulaElement is ParameterInfo)
                  {
                     ParameterInfo pr = formulaElement as ParameterInfo;

                     if (pr != null)
                     {
                        FamilyParameter fp = ParameterUtils.GetParameter(fm, pr.Name);

                        if (fp == null)
                        {
                           fp = ParameterUtils.AddParameter(fm, pr.Name, pr.ParameterGroup, pr.ParameterType, pr.Instance);
                        }

                        if (fp != null && fp.StorageType == StorageType.Double)
                        {
                           ParameterUtils.Set(fm, fp, pr.ApiValueDouble);
                        }
                        else
                        {
                           // Non-double parameters receive the text held in Value, which lets
                           // integer, Yes/No or text inputs take part.
                           ParameterUtils.SetValueString(fm, fp, pr.Value);
                        }
                     }
                  }
               }

               try
               {
                  string formula = this.formulaTXT.Trim();

                  fm.SetFormula(familyParameter, formula);
                  calculationResult = fm.CurrentType.AsDouble(familyParameter);
                  fm.CurrentType.AsValueString(familyParameter);
               }
               catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
               {
                  ProgressUtilities.Hide();
                  ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), this.formulaTXT, ex.Message));
                  ret = false;
               }
               catch (Exception ex)
               {
                  ProgressUtilities.Hide();
                  ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), this.formulaTXT, ex.Message));
                  ret = false;
               }

               t.RollBack();

               f2.Close(false); 
            }
            else
            {
               ret = false;
            }
         }
         catch
         {
            ret = false;
            // On failure, the transaction is rolled back only while its status is Started, because
            // rolling back a finished transaction throws. The copy is then closed unsaved.
            if (f2 != null)
            {
               try
               {
                  if (t != null && t.GetStatus() == TransactionStatus.Started)
                  {
                     t.RollBack();
                  }
               }
               catch
               {
                  
               }

               f2.Close(false);
            }
         }

         // Reached on every path after the copy has been closed; the returned name is discarded.
         ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);

         return ret;
      }
      
      /// <summary>
      /// Computes the formula for many elements using one family copy. Each referenced parameter
      /// first gets a placeholder value and the formula is set on the target. Then, for each
      /// element, the referenced parameters take that element's values and the target's value is
      /// read back. Returns a map from element to result: a double, or an int when the target
      /// stores integers. Elements whose evaluation throws are left out, and logged when
      /// writeLogger is true. All changes are rolled back and the copy is closed unsaved before
      /// returning.
      /// </summary>
      internal static Dictionary<Element, object> CalculateFormulaForElements(Document doc, string pathForTmpFamilyToOpen, ParameterInfo mainParameterForCheck, Formula formulaForCheck,
         Dictionary<Element, Dictionary<string, ParameterInfo>> elementAndFormulasDicrionary, bool writeLogger = true)
      {
         Dictionary<Element, object> ret = new Dictionary<Element, object>();

         Transaction t = null;
         SubTransaction s = null;

         Document f2 = null;
         try
         {
            string f2name = ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);
            InputOutputUtilities.CopyFile(pathForTmpFamilyToOpen, f2name);
            if (File.Exists(f2name))
            {
               f2 = doc.Application.OpenDocumentFile(f2name);
               
               t = new Transaction(f2);
               t.Start(GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentDisplayName());

               // The SubTransaction inside t serves as a restore point. Each commit-and-restart
               // below fixes the state reached so far, so a failed element's rollback undoes only
               // that element's changes.
               s = new SubTransaction(f2);
               s.Start();

               try
               {
                  if (mainParameterForCheck.ParameterType != ParameterType.Invalid && mainParameterForCheck.ParameterType != ParameterType.YesNo && mainParameterForCheck.ParameterType != ParameterType.Number &&
                     mainParameterForCheck.ParameterType != Autodesk.Revit.DB.ParameterType.URL && mainParameterForCheck.ParameterType != ParameterType.Text)
                  {
                     Units units = f2.GetUnits();

                     UnitType ut = UnitTypeEnumerator.GetUnitType(mainParameterForCheck.ParameterType);
                     if ((int)ut != (int)Autodesk.Revit.DB.UnitType.UT_Undefined)
                     {
                        FormatOptions options = units.GetFormatOptions(ut);
                        options.DisplayUnits = mainParameterForCheck.DisplayUnitType;
                     }
                  }
               }
               catch
               { }
            
               FamilyManager fm = f2.FamilyManager;

               FamilyParameter familyParameter = ParameterUtils.GetParameter(fm, mainParameterForCheck.Name);

               if (familyParameter == null)
               {
                  familyParameter = ParameterUtils.AddParameter(fm, mainParameterForCheck.Name, mainParameterForCheck.ParameterGroup, mainParameterForCheck.ParameterType, mainParameterForCheck.Instance);
               }

               // isFormulaConstant stays true only when no ParameterInfo appears among the
               // elements. In that case one evaluation right after SetFormula serves every
               // element.
               bool isFormulaConstant = true;

               bool badFormulaParameterForType = false;
               
               if (formulaForCheck.FormulaElements != null && formulaForCheck.FormulaElements.Count > 0)
               {
                  foreach (var formulaElement in formulaForCheck.FormulaElements)
                  {
                     if (formulaElement != null && formulaElement is ParameterInfo)
                     {
                        ParameterInfo pr = formulaElement as ParameterInfo;

                        if (pr != null)
                        {
                           // A type-level target cannot use an instance parameter in its formula.
                           // This is reported and the whole calculation is skipped, so an empty
                           // map is returned.
                           if(mainParameterForCheck != null && !mainParameterForCheck.Instance && pr.Instance)
                           {
                              badFormulaParameterForType = true;

                              ProgressUtilities.Hide();
                              ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), formulaForCheck.formulaTXT,
                                 string.Format(Ac.Mui.Localization.GetString("messageInstanceInvalidForTypeFormula", "Instance parameter {0} can't be used in Type parameter formula."), pr.Name)));

                              break;
                           }

                           isFormulaConstant = false;

                           FamilyParameter fp = ParameterUtils.GetParameter(fm, pr.Name);

                           if (fp == null)
                           {
                              fp = ParameterUtils.AddParameter(fm, pr.Name, pr.ParameterGroup, pr.ParameterType, pr.Instance);
                           }

                           // Placeholders by storage type: 1.0 for doubles, 1 for integers, and
                           // the text "1" otherwise. They exist only so the formula can be set
                           // before any element's values are known.
                           if (fp != null && fp.StorageType == StorageType.Double)
                           {
                              fm.Set(fp, 1.0);
                           }
                           else if (fp != null && fp.StorageType == StorageType.Integer)
                           {
                              fm.Set(fp, 1);
                           }
                           else
                           {
                              fm.SetValueString(fp, "1");
                           }
                        }
                     }
                  }
               }

               if (!badFormulaParameterForType)
               {
                  string formula = formulaForCheck.formulaTXT.Trim();

                  bool formulaIsOk = false;

                  object calculationResultForConstFormula = null;
                  // A target that already carries a formula in the family is not reassigned, so
                  // formulaIsOk stays false and no element gets a result.
                  if (!familyParameter.IsDeterminedByFormula)
                  {

                     try
                     {
                        fm.SetFormula(familyParameter, formula);

                        try
                        {
                           // Only the constant case uses this value. If reading it as a double
                           // throws, it stays null and a constant formula produces no results.
                           calculationResultForConstFormula = fm.CurrentType.AsDouble(familyParameter);
                        }
                        catch { }

                        formulaIsOk = true;
                     }
                     catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                     {
                        ProgressUtilities.Hide();
                        ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), formulaForCheck.formulaTXT, ex.Message));
                     }
                     catch (Exception ex)
                     {
                        ProgressUtilities.Hide();
                        ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), formulaForCheck.formulaTXT, ex.Message));
                     }
                  }
                  
                  if (formulaIsOk)
                  {
                     // Committing keeps the placeholders and the formula as the baseline;
                     // restarting opens the scope for the first element's changes.
                     s.Commit();
                     s.Start();
                  
                     foreach (KeyValuePair<Element, Dictionary<string, ParameterInfo>> item in elementAndFormulasDicrionary)
                     {
                        try
                        {
                           // When the formula has parameters, an element with an empty value
                           // dictionary is skipped and gets no entry. A parameter name missing
                           // from the element's dictionary throws KeyNotFoundException, which the
                           // catch below turns into a logged skip.
                           if (!isFormulaConstant && item.Key != null && item.Value != null && item.Value.Count > 0)
                           {                              
                              foreach (var formulaElement in formulaForCheck.FormulaElements)
                              {
                                 if (formulaElement != null && formulaElement is ParameterInfo)
                                 {
                                    ParameterInfo pr = formulaElement as ParameterInfo;

                                    if (pr != null)
                                    {
                                       FamilyParameter fp = ParameterUtils.GetParameter(fm, pr.Name);
                                       
                                       if (fp == null)
                                       {
                                          fp = ParameterUtils.AddParameter(fm, pr.Name, pr.ParameterGroup, pr.ParameterType, pr.Instance);
                                       }

                                       if (fp != null && fp.StorageType == StorageType.Double)
                                       {
                                          // In the instance overload, ApiValueDouble comes from
                                          // the element's parameter AsDouble(), so the family
                                          // receives the internal value with no unit conversion.
                                          ParameterUtils.Set(fm, fp, item.Value[pr.Name].ApiValueDouble);
                                       }
                                       else if(fp.StorageType == StorageType.Integer)
                                       {
                                          int vvv = 0;

                                          // Integer parameters are filled from the Value text.
                                          // Text that does not parse as an int leaves the
                                          // parameter at its value from the baseline or the
                                          // previous element.
                                          if (int.TryParse(item.Value[pr.Name].Value, out vvv))
                                          {
                                             ParameterUtils.Set(fm, fp, (double)vvv);
                                          }
                                       }
                                       else
                                       {
                                          ParameterUtils.SetValueString(fm, fp, item.Value[pr.Name].Value);
                                       }
                                    }
                                 }
                              }

                              // The target is recomputed from the values just set. For the formula
                              // Width * 2 and an element whose Width has ApiValueDouble 0.5, it
                              // reads 1.0. The AsValueString result is discarded.
                              object calculationResult = fm.CurrentType.AsDouble(familyParameter);
                              fm.CurrentType.AsValueString(familyParameter);

                              // Integer targets are read again with AsInteger, so the map holds an
                              // int rather than a double.
                              if (familyParameter.StorageType == StorageType.Integer)
                              {
                                 calculationResult = fm.CurrentType.AsInteger(familyParameter);
                              }

                              try
                              {
                                 // Dictionary.Add throws on a duplicate key, and the empty catch
                                 // keeps the first result stored for that element.
                                 ret.Add(item.Key, calculationResult);
                              }
                              catch { }
                              
                              // Committing makes this element's values the state that a later
                              // element's failure rolls back to.
                              s.Commit();
                              s.Start();
                           }
                           else if (isFormulaConstant && calculationResultForConstFormula != null)
                           {
                              try
                              {
                                 ret.Add(item.Key, calculationResultForConstFormula);
                              }
                              catch { }
                           }
                        }
                        catch
                        {
                           if (writeLogger)
                           {
                              Logger.WriteLine(string.Format(Ac.Mui.Localization.GetString("messageFormulaCouldNotBeCalculated"), formulaForCheck.formulaTXT, item.Key.Name, item.Key.Id));
                           }
                           // Rolling back undoes only the failing element's partial changes.
                           // Restarting keeps s open at the start of every element, which the loop
                           // relies on.
                           s.RollBack();
                           s.Start();
                        }
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Any other failure, such as a copy or open that fails, ends the calculation with
            // whatever results were already collected.
            if (writeLogger)
            {
               try
               {
                  Logger.WriteLine(ex.Message);
               }
               catch
               { }
            }
         }


         try
         {
            // Cleanup runs on every path. The sub-transaction is handled before the transaction it
            // is nested in, and each is rolled back only while still Started.
            if (s != null && s.GetStatus() == TransactionStatus.Started)
            {
               s.RollBack();
            }
         }
         catch
         {

         }

         try
         {
            if (t != null && t.GetStatus() == TransactionStatus.Started)
            {
               t.RollBack();
            }
         }
         catch
         {

         }

         try
         {
            if (f2 != null)
            {
               f2.Close(false);
            }
         }
         catch
         {

         }
         ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);

         return ret;
      }

      /// <summary>
      /// Checks whether formulaTXT is accepted for the target parameter in a family copy. The
      /// target is added, each referenced parameter is ensured, and the formula is set. A rejection
      /// shows the exception message and returns false. The transaction is rolled back and the copy
      /// closed unsaved in every case that reaches the end.
      /// </summary>
      internal bool CheckUnitsConsistensy(Document doc, string pathForTmpFamilyToOpen, ParameterInfo mainParameterForCheck)
      {
         bool ret = true;

         Transaction t = null;
         Document f2 = null;
         try
         {
            string f2name = ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);
            
            if (InputOutputUtilities.CopyFile(pathForTmpFamilyToOpen, f2name))
            {
               f2 = doc.Application.OpenDocumentFile(f2name);

               t = new Transaction(f2);
               t.Start(GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentDisplayName());

               FamilyManager fm = f2.FamilyManager;

               // Unlike the other evaluations, the target is added with FamilyManager.AddParameter
               // without first looking it up by name.
               FamilyParameter familyParameter = fm.AddParameter(mainParameterForCheck.Name, mainParameterForCheck.ParameterGroup, mainParameterForCheck.ParameterType, mainParameterForCheck.Instance);

               foreach (var formulaElement in this.FormulaElements)
               {
                  if (formulaElement != null && formulaElement is ParameterInfo)
                  {
                     ParameterInfo pr = formulaElement as ParameterInfo;

                     if (pr != null)
                     {
                        FamilyParameter fp = ParameterUtils.GetParameter(fm, pr.Name);

                        if (fp == null)
                        {
                           fp = ParameterUtils.AddParameter(fm, pr.Name, pr.ParameterGroup, pr.ParameterType, pr.Instance);

                           // Only a newly created double parameter gets the placeholder 1.0;
                           // parameters already in the family keep their values.
                           if (fp.StorageType == StorageType.Double)
                           {
                              ParameterUtils.Set(fm, fp, 1.0);
                           }
                        }
                     }
                  }
               }

               try
               {
                  fm.SetFormula(familyParameter, this.formulaTXT);
               }
               catch (Exception ex)
               {
                  ProgressUtilities.Hide();
                  ShowFormulaMessage(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), this.formulaTXT, ex.Message));
                  ret = false;
               }

               t.RollBack();

               f2.Close(false);
            }
         }
         catch
         {
            if (f2 != null)
            {
               try
               {
                  if (t != null && t.GetStatus() == TransactionStatus.Started)
                  {
                     t.RollBack();
                  }
               }
               catch
               {

               }

               f2.Close(false);
            }
         }

         ApplicationData.GetFileName(Path.GetFileName(pathForTmpFamilyToOpen), ApplicationData.FileExistsAction.Delete);

         return ret;
      }

      /// <summary>
      /// Computes and writes the target parameter for each element. Constant formulas and text
      /// targets are written directly, element by element. Numeric formulas first gather each
      /// element's input values, are evaluated in one pass by the static overload, and the results
      /// are then written back. With startTransaction true, the project-side writes are wrapped in
      /// transactions named with the menuItemCalculateValue text; otherwise the caller must already
      /// have one open.
      /// </summary>
      internal void CalculateFormulaForElements(Document _doc, List<Element> elements, ParameterInfo mainParameter, string pathForFormulaCheckFamily, bool startTransaction = false)
      {
         if (elements != null && elements.Count > 0)
         {
            Dictionary<Element, Dictionary<string, ParameterInfo>> elementAndFormulasDicrionary = new Dictionary<Element, Dictionary<string, ParameterInfo>>();
            List<string> mathChars = CommonForCalculateValue.GetMathChars();
            List<string> mathFunctionNames = CommonForCalculateValue.GetAvailableMathFunctionNamesByStorageType(mainParameter.StorageType);

               Transaction t = null;
               // The first transaction is only needed by the constant and text paths, which write
               // inside this loop; the numeric path only reads here.
               if (startTransaction)
               {
                  if (this.SimpleDoubleFormula || mainParameter.StorageType == Autodesk.Revit.DB.StorageType.String)
                  {
                     t = new Transaction(_doc);
                     t.Start(Ac.Mui.Localization.GetString("menuItemCalculateValue"));
                  }
               }


               foreach (var elem in elements)
               {
                  if (elem != null)
                  {
                     Parameter param = ParameterInfo.GetParameter(elem, mainParameter);

                     if (param != null)
                     {
                        // A user cancel rolls back this method's own transaction and returns,
                        // undoing values written so far by the constant or text paths. When the
                        // caller owns the transaction, nothing is rolled back here.
                        if (GalleTor.Revit.Extentions.Utilities.ProgressUtilities.WasTerminatedByUser())
                        {
                           if (t != null && t.GetStatus() == TransactionStatus.Started)
                           {
                              t.RollBack();
                           }
                           return;
                        }

                        if (this.SimpleDoubleFormula)
                        {
                           try
                           {
                              // The same API value goes to every element; a write failure skips
                              // just that element.
                              ParameterUtils.SetParameterValue(param, SingleValueApi);
                              continue;
                           }
                           catch
                           {
                              continue;
                           }
                        }
                        else if (mainParameter.StorageType == StorageType.String)
                        {
                           // An empty expression means this element lacks a referenced parameter,
                           // so the element is skipped.
                           string formula = GenerateTextFormula(mainParameter, elem);

                           if (string.IsNullOrWhiteSpace(formula))
                           {
                              continue;
                           }
                           
                           JITCalculator jit = new JITCalculator();
                           jit.ShowMessages = false;
                           object result = null;

                           // A false return skips the element and leaves its value unchanged.
                           if (!jit.CompileFormula(formula, ref result))
                           {
                              continue;
                           }

                           try
                           {
                              // result as string gives null for a non-string result.
                              ParameterUtils.SetParameterValue(param, result as string);
                              continue;
                           }
                           catch
                           {
                              continue;
                           }
                        }

                        // From here on, only numeric formulas are handled. An element qualifies
                        // when every referenced parameter has a value and every other token is
                        // recognisable; otherwise it is left out.
                        bool formulaIsNotOk = false;

                        Dictionary<string, ParameterInfo> formulaParameterValueDictionary = new Dictionary<string, ParameterInfo>();

                        if (this.FormulaElements != null && FormulaElements.Count > 0)
                        {
                           for (int i = 0; i < FormulaElements.Count(); i++)
                           {
                              if (FormulaElements[i] is ParameterInfo)
                              {
                                 ParameterInfo pi = FormulaElements[i] as ParameterInfo;

                                 Parameter param2 = ParameterInfo.GetParameter(elem, pi);

                                 if (param2 != null && param2.HasValue)
                                 {
                                    // A fresh ParameterInfo carries only this element's data:
                                    // Value as text, plus ApiValueDouble for double parameters.
                                    // These are the two fields the static overload reads.
                                    ParameterInfo newParameterInfo = new ParameterInfo();
                                    newParameterInfo.Value = ParameterUtils.GetParameterValueString(param2, false);
                                    if (pi.StorageType == Autodesk.Revit.DB.StorageType.Double)
                                    {
                                       newParameterInfo.ApiValueDouble = param2.AsDouble();
                                    }

                                    // A parameter that appears more than once in the formula is
                                    // recorded once, since values are looked up by name.
                                    if (!formulaParameterValueDictionary.ContainsKey(pi.Name))
                                    {
                                       formulaParameterValueDictionary.Add(pi.Name, newParameterInfo);
                                    }
                                 }
                                 else
                                 {
                                    formulaIsNotOk = true;

                                    break;
                                 }
                              }
                              else if (this.FormulaParts != null && FormulaParts.Count() > i)
                              {
                                 double d = 0.0;
                                 // A token passes when it is blank, a math function name for the
                                 // target's storage type (compared in lower case), a math
                                 // character, or a number; anything else disqualifies the element.
                                 // For example, tokens Width, * and 2 pass when * is in
                                 // GetMathChars and Width has a value on the element.
                                 if (!string.IsNullOrWhiteSpace(FormulaParts[i]) && !mathFunctionNames.Contains(FormulaParts[i].Trim().ToLower()) && !mathChars.Contains(FormulaParts[i].Trim()) && !FormulaParts[i].Trim().TryParse(out d))
                                 {
                                    formulaIsNotOk = true;

                                    break;
                                 }
                              }
                           }
                        }

                        if (!formulaIsNotOk)
                        {
                           try
                           {
                              elementAndFormulasDicrionary.Add(elem, formulaParameterValueDictionary);
                           }
                           catch
                           { }                                                    
                        }
                     }   
                  }
               }

               // Committing here ends the constant and text writes before the evaluation pass.
               // Clearing t means the final status check sees only a transaction started for the
               // write-back.
               if (t != null && t.GetStatus() == TransactionStatus.Started)
               {
                  t.Commit();
                  t = null;
               }

            if (elementAndFormulasDicrionary != null && elementAndFormulasDicrionary.Count > 0)
            {
               // writeLogger is false, so elements that fail to evaluate are dropped without
               // logging and keep their current value.
               Dictionary<Element, object> calculatedValues = CalculateFormulaForElements(_doc, pathForFormulaCheckFamily, mainParameter, this, elementAndFormulasDicrionary, false);

               if (calculatedValues != null && calculatedValues.Count > 0)
               {
                  if (startTransaction)
                  {
                     // A second transaction covers writing back the numeric results; a failed
                     // write for one element is ignored.
                     t = new Transaction(_doc);
                     t.Start(Ac.Mui.Localization.GetString("menuItemCalculateValue"));
                  }


                  try
                  {
                     foreach (var item in calculatedValues)
                     {
                        if (item.Key != null && item.Value != null)
                        {
                           Parameter param = ParameterInfo.GetParameter(item.Key, mainParameter);

                           if (param != null)
                           {
                              object apiValue = item.Value;

                              try
                              {
                                 ParameterUtils.SetParameterValue(param, apiValue);
                              }
                              catch
                              {
                              }
                           }
                        }
                     }
                  }
                  catch
                  {

                  }

                  if (t != null && t.GetStatus() == TransactionStatus.Started)
                  {
                     t.Commit();
                  }
               }
            }
         }
      }

      // WPF's message box, in a method of its own: where WPF is missing (Mono), only the message is lost, instead of
      // the JIT refusing the whole calculation.
      static void ShowFormulaMessage(string message)
      {
         try
         {
            ShowWpfMessage(message);
         }
         catch
         {
         }
      }

      /// <summary>
      /// NoInlining keeps the MessageBox call in its own method body, so it is compiled only when
      /// ShowWpfMessage runs, inside the try block of ShowFormulaMessage.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      static void ShowWpfMessage(string message)
      {
         System.Windows.MessageBox.Show(message, GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentDisplayName(), MessageBoxButton.OK, MessageBoxImage.Warning);
      }

      /// <summary>
      /// Builds a Formula from free text by searching it for each parameter name, in dictionary
      /// order. A name counts when a whole-word regex match also passes RecheckFoundMatch; if the
      /// first match fails, later matches are tried. Each found parameter is added once, so
      /// FormulaElements lists only parameters, in dictionary order rather than formula order.
      /// FormulaParts stays null, and numbers and operators remain only in formulaTXT.
      /// </summary>
      internal static Formula CreateFormula(ParameterInfo selectedParameter, string txtFormula, Dictionary<string, ParameterInfo> parameters)
      {
         var formulaInfo = new Formula();

         formulaInfo.formulaTXT = txtFormula;

         formulaInfo.FormulaElements = new List<object>();

         List<string> mathChars = CommonForCalculateValue.GetMathChars();

         foreach (var item in parameters)
         {
            // The lookarounds reject hits inside longer identifiers. For the key Width in
            // Width+Width2, the first Width matches (it is followed by +) but the start of Width2
            // does not (it is followed by 2). Regex.Escape makes characters in a name match
            // literally.
            var m = Regex.Match(txtFormula, @"(?<!\w)" + Regex.Escape(item.Key) + @"(?!\w)");

            if (m != null && m.Success)
            {
               if (RecheckFoundMatch(txtFormula, item.Key, m.Index, m.Length, mathChars))
               {
                  formulaInfo.FormulaElements.Add(item.Value);
                  formulaInfo.ContainsParameters = true;
               }
               else
               {
                  bool found2 = false;

                  m = m.NextMatch();
                  while(m != null && m.Success && !found2)
                  {
                     if (RecheckFoundMatch(txtFormula, item.Key, m.Index, m.Length, mathChars))
                     {
                        formulaInfo.FormulaElements.Add(item.Value);
                        formulaInfo.ContainsParameters = true;

                        found2 = true;
                     }

                     m = m.NextMatch();
                  }
               }
            }
         }

         return formulaInfo;
      }

      /// <summary>
      /// Decides whether a regex hit is a standalone operand by looking at the nearest
      /// non-whitespace character beside it. The left side is checked first; if such a character
      /// exists, the result is whether it is in specialCharactersAsSeparators, and the right side
      /// is not examined. Only when nothing but whitespace precedes the match is the right side
      /// checked the same way. With nothing on either side the match is accepted, and an exception
      /// gives false.
      /// </summary>
      internal static bool RecheckFoundMatch(string txtFormula, string parameter, int index, int length, List<string> specialCharactersAsSeparators)
      {
         bool ret = true;
         
         try
         {
            if (index > 0)
            {
               for (int i = index - 1; i >= 0; i--)
               {
                  var c = txtFormula[i];
                  if (!char.IsWhiteSpace(c))
                  {
                     // Each character is compared as a one-character string, because the list
                     // holds strings; a multi-character entry can never match here.
                     if (!specialCharactersAsSeparators.Any(x => x == c.ToString()))
                     {
                        return false;
                     }
                     else
                     {
                        return true;
                     }
                  }
               }
            }

            // In "Width * 2", the match at index 0 has nothing before it, so the first non-blank
            // character after it, *, decides: the result is true when * is in the separator list.
            if (txtFormula.Length > index + length)
            {
               for (int i = index + length; i < txtFormula.Length; i++)
               {
                  var c = txtFormula[i];
                  if (!char.IsWhiteSpace(c))
                  {
                     if (!specialCharactersAsSeparators.Any(x => x == c.ToString()))
                     {
                        return false;
                     }
                     else
                     {
                        return true;
                     }
                  }
               }
            }
         }
         catch
         {
            ret = false;
         }

         return ret;
      }
   }
}
