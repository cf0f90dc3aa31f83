/*
 * Reads an interference report saved as HTML and turns its table rows into element pairs, each
 * made of a cutting element and its host. ReadHtml loads the file into a WinForms WebBrowser.
 * CheckForHTMLFormat then probes cell 2 to learn which of cells 1 and 2 holds the cutting element.
 * CollectRelatedElementPairs resolves both cells through the shared CutDocumentManager: a row
 * becomes a pair when both of its elements are found and supported, and otherwise it goes to a
 * caller-supplied not-supported or not-found list with a reason. Each pair found this way then
 * gets its level data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Ac;
using Ac.Mui;
using Ac.Products;
using GalleTor.Revit.Extentions.CutOpening;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using GalleTor.Geometry;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;

namespace GalleTor.Revit.Extentions.CutOpening.HtmlParser
{
    public class MepHtmlParser
    {
        /// <summary>
        /// Supplies every lookup used here: documents by title, elements by id, the host and
        /// cutting category id sets, and the validity checks.
        /// </summary>
        public CutDocumentManager CutDocuments;
        /// <summary>
        /// Browser whose Document is read by ReadHtml. LoadHtml replaces it whenever a non-blank
        /// path is opened, and SetWebBrowser can set it directly.
        /// </summary>
        WebBrowser wbData;
        /// <summary>
        /// Holds the result of the last format check. True means the cutting element sits in cell 2
        /// and the host in cell 1; false means the reverse.
        /// </summary>
        public bool isLinkedInverseDoc;

        public MepHtmlParser(CutDocumentManager docManager)
        {
            CutDocuments = docManager;
        }

        public MepHtmlParser(UIApplication uiApp )
        {
            CutDocuments =  new CutDocumentManager(uiApp);
        }

        public void LoadHtml(string fullFilePath)
        {
            wbData = new WebBrowser();
            wbData.Url = new Uri(fullFilePath);
        }

        public void SetWebBrowser(WebBrowser wbData)
        {
            this.wbData = wbData;
        }

        /// <summary>
        /// The path is passed by ref because a file without an .htm or .html extension (compared
        /// case-insensitively) is copied to isolated storage as tmp.html, and the caller continues
        /// with that copy. Returns false only when the copy cannot be found afterwards. A blank
        /// path still returns true without loading anything.
        /// </summary>
        private bool OpenHtmlDocument(ref string fullFilePath)
        {          
            string extension = System.IO.Path.GetExtension(fullFilePath);
            if (extension.ToLower() != ".htm" && extension.ToLower() != ".html")
            {
                fullFilePath = ApplicationData.CopyFile2IsolatedStorage(fullFilePath, "tmp.html");
                if (!InputOutputUtilities.FileExists(fullFilePath))
                {
                    return false;                  
                }
            }
            if (!String.IsNullOrWhiteSpace(fullFilePath))
            {
                LoadHtml(fullFilePath);               
            }
            return true;
        }

        public bool ReadHtml(ref List<ElementPair> relatedPairs, string fullFilePath, ref List<ElementPair> notFoundElements , ref List<ElementPair> notSupportedElements) 
        {
            // Needs an existing file, a manager that has its document list, and a successful open.
            // If any of these fails, the method returns false and leaves the ref lists untouched.
            if (InputOutputUtilities.FileExists(fullFilePath) && CutDocuments != null &&  CutDocuments.AllDocuments!= null && OpenHtmlDocument(ref fullFilePath))
            {
                try
                {
                    // Lets pending window messages run before Document is read, giving the browser
                    // a chance to process the navigation started by setting Url. Any exception
                    // from this call is ignored.
                    Application.DoEvents();
                }
                catch 
                { 
                }
                HtmlDocument doc = wbData.Document;
                HtmlElementCollection rowElems = doc.GetElementsByTagName("tr");


                bool htmlWasChecked = false;
                bool goodFormat = false;
                goodFormat = CheckForHTMLFormat(rowElems,ref htmlWasChecked);

                // htmlWasChecked stays false when no row yields an element in a host or cutting
                // category, so the column order is unknown. The user is told the data is invalid,
                // and reading stops.
                if(!htmlWasChecked)
                {
                    MessageBoxUtilities.ShowMessage1(Ac.Mui.Localization.GetString("messageInterferenceCheckDataHasInvalidElementsPro"), MessageBoxIcon.Asterisk,true,false);
                    return false;
                }
                isLinkedInverseDoc = goodFormat;

                // The default layout puts the cutting element in cell 1 and the host in cell 2. A
                // true format result swaps them, because it means cell 2 held a cutting element.
                // Cell 0 is never read.
                int pipeColumnInd = 1;
                int hostColumnInd = 2;

                if (goodFormat)
                {
                    pipeColumnInd = 2;
                    hostColumnInd = 1;
                }

                // relatedPairs is replaced by a new list. The two ref lists are only appended to,
                // and the collector skips them when they are null.
                relatedPairs = CollectRelatedElementPairs(rowElems, pipeColumnInd, hostColumnInd, ref notFoundElements , ref notSupportedElements);

                if (!CollectionUtils.IsNullOrEmpty(relatedPairs))
                {
                    foreach (var relPair in relatedPairs)
                    {
                        if (relPair != null && relPair.CuttingElement != null)
                        {
                            try
                            {
                                Element pipe = CutDocuments.GetPipe(relPair);
                                // Level data is copied only when the pipe is found and its
                                // category is among the cutting categories. An exception for one
                                // pair is swallowed, so the remaining pairs still get their
                                // levels.
                                if (pipe != null && pipe.Category != null && pipe.Category.Id != null && CutDocuments.CuttingCategories.Contains(pipe.Category.Id.IntegerValue))
                                {
                                    Level level = LevelUtils.GetLevel(pipe);
                                    if (level != null)
                                    {
                                        relPair.LevelName = level.Name;
                                        relPair.LevelElementElevetion = level.Elevation;
                                    }
                                }
                            }
                            catch 
                            { 
                            }
                        }
                    }
                    return true;
                }
                return false;
                
            }
            return false;
        }

        /// <summary>
        /// A cell is split on ':', and its last segment must be exactly two space-separated words,
        /// the second an integer id. For example, "Doc : Pipes : Pipe Types : Standard : ID 808375"
        /// gives id 808375, and the first segment "Doc " is used as it stands for the document
        /// title lookup. A row whose cutting cell fails this rule is dropped without any entry.
        /// </summary>
        private List<ElementPair> CollectRelatedElementPairs(HtmlElementCollection htmlTableRowElems , int pipeColumnIndex , int hostColumnIndex, ref List<ElementPair> notFoundElements , ref List<ElementPair> notSupportedElements)
        {
            List<ElementPair> list = new List<ElementPair>();
            foreach (HtmlElement row in htmlTableRowElems)
            {
                // get text of Element at formatted cell like this: Level: 01, Document: <file>.rvt, Element ID: 808375
                HtmlElement ctlPipe = row.Children[pipeColumnIndex];
                if (ctlPipe.InnerText != null)
                {
                    string[] splElemIdPipe = ctlPipe.InnerText.Split(':');
                    // ok there are two columns
                    if (splElemIdPipe.Length > 1)
                    {
                        string[] pipeCellFirstSpace = splElemIdPipe[splElemIdPipe.Length - 1].Trim().Split(' ');
                        int pipeId;
                        if (pipeCellFirstSpace.Length == 2 && int.TryParse(pipeCellFirstSpace[1], out pipeId))
                        {
                            ElementId elementId = new ElementId(pipeId);

                            string[] hostCell = row.Children[hostColumnIndex].InnerText.Split(':');
                            string[] pipeCell = row.Children[pipeColumnIndex].InnerText.Split(':');
                            Document pipeDoc = this.CutDocuments.GetDocumentByTitleOrDefault(pipeCell[0]);
                            Document hostDoc = this.CutDocuments.GetDocumentByTitleOrDefault(hostCell[0]);

                            bool elementWasSupported = true;

                            Element pipe = CutDocuments.GetPipeFromPipeDocumentOrFallback(elementId, pipeDoc, ref elementWasSupported);

                            bool hostWasSupported = true;

                            ElementId hostId = GetHostId(hostCell);
                            Element host = CutDocuments.GetHostFromHostDocumentOrFallback(hostId, hostDoc, ref hostWasSupported);

                            // A row becomes a pair only when both elements were returned and both
                            // kept their supported flag. If AddElementPair returns null, the row
                            // is dropped.
                            if(pipe != null && elementWasSupported && host != null && hostWasSupported)
                            {
                                ElementPair element = AddElementPair(pipe, host, hostCell);
                                if (element != null)
                                {
                                    element.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    element.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;

                                    element.CuttingElement.ElementCategory = Constants.GetElementCategoryEnumByPelreLiaCutElement(element);

                                    list.Add(element);
                                }
                            }
                            else
                            {
                                // element is not supported
                                if(notSupportedElements != null && ((!elementWasSupported && pipe != null) || (!hostWasSupported && host !=null)))
                                {
                                    // Reached when at least one side was returned but flagged
                                    // unsupported. The entry holds category None and a name taken
                                    // from the segment at index Length - 4 of the cutting cell,
                                    // which is "Pipes" in the five-segment example. When the cell
                                    // has four or fewer segments, the untrimmed first segment is
                                    // used instead. If both sides are unsupported, the
                                    // cutting-element reason wins because it is assigned last.
                                    // Entries here are not de-duplicated.
                                    ElementPair element = new ElementPair();
                                   
                                        element.CuttingElement = new CuttingElement() { ElementCategory = ElementCategory.None };
                                        element.CuttingElementCategoryName = pipeCell.Length - 4 > 0 ? pipeCell[pipeCell.Length - 4].Trim() : pipeCell[0];
                                    
                                    
                                    element.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    element.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;

                                    element.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                    if (!hostWasSupported)
                                        element.ExcludeReason = ExcludeReason.HostElementNotSupportedInHtmlRead;
                                    if (!elementWasSupported)
                                        element.ExcludeReason = ExcludeReason.CuttingElementNotSupportedInHtmlRead;

                                    notSupportedElements.Add(element);
                                    
                                }
                                else
                                {
                                    // Every remaining case lands here, including unsupported rows
                                    // when the not-supported list is null. A row is added only
                                    // once per distinct cutting cell text. When both elements are
                                    // missing, the reason is CuttingElementNotFound, since it is
                                    // assigned last.
                                    if (notFoundElements != null)
                                    {
                                        if (notFoundElements.Any(x => x.HtmlCutElementReportString == row.Children[pipeColumnIndex].InnerText) == false)
                                        {
                                            ElementPair element = new ElementPair();
                                            if (pipe != null)
                                            {
                                                // When the cutting element exists, the entry is
                                                // built from it and gets its insulation thickness
                                                // and category. Otherwise it falls back to category
                                                // None and a name taken from the cell, as in the
                                                // not-supported branch.
                                                element = new ElementPair(pipe);
                                                ModelDataAnalyzer.FillInsulationThicness(element, pipe);
                                                element.CuttingElement.ElementCategory = Constants.GetElementCategoryEnumByPelreLiaCutElement(element);
                                            }
                                            else
                                            {
                                                element.CuttingElement = new CuttingElement() { ElementCategory = ElementCategory.None };
                                                element.CuttingElementCategoryName = pipeCell.Length - 4 > 0 ? pipeCell[pipeCell.Length - 4].Trim() : pipeCell[0];
                                            }
                                               
                                            element.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                            element.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;

                                            element.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                                            if(host ==null)
                                                element.ExcludeReason = ExcludeReason.HostElementNotFound;
                                            if(pipe == null)
                                                element.ExcludeReason = ExcludeReason.CuttingElementNotFound;
                                      
                                            notFoundElements.Add(element);
                                        }
                                    }
                                }                            
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Looks only at cell 2 of rows that have more than two cells. Scanning stops at the first
        /// row whose id resolves to an element in a host category, which returns false, or in a
        /// cutting category, which returns true; in both cases htmlWasChecked becomes true. If no
        /// row decides, the method returns true with htmlWasChecked still false. An exception skips
        /// only that row.
        /// </summary>
        private bool CheckForHTMLFormat(HtmlElementCollection htmlElems , ref bool htmlWasChecked)
        {
            bool goodFormatResult = true;

            foreach (HtmlElement row in htmlElems)
            { 
                if (row != null && row.Children != null && row.Children.Count > 2)
                {
                    try
                    {
                        HtmlElement ctlPipe = row.Children[2];

                        bool wasValidElement = false;
                        if (ctlPipe.InnerText != null)
                        {
                            string[] splElemIdPipe = ctlPipe.InnerText.Split(':');
                            // ok there are two columns
                            if (splElemIdPipe.Length > 1)
                            {
                                string[] pipeCellFirstSpace = splElemIdPipe[splElemIdPipe.Length - 1].Trim().Split(' ');
                                int pipeId;
                                if (pipeCellFirstSpace.Length == 2 && int.TryParse(pipeCellFirstSpace[1], out pipeId))
                                {
                                    Element e = null;

                                    // first find the element's real document
                                    Document relatedDoc = CutDocuments.GetDocumentByTitleOrDefault(splElemIdPipe[0]);

                                    bool elementWasValid = false; 

                                    // When the title names a known document, the id is looked up
                                    // through the manager, and the element must pass either the
                                    // cutting check or the host check.
                                    if (relatedDoc != null)
                                    {
                                        e = CutDocuments.GetElement(pipeId);
                                        elementWasValid = ((e != null) && (CutDocuments.IsValidCuttingElement(e) || CutDocuments.IsValidHost(e))) ? true : false;
                                    }

                                    // A valid element whose category is in neither set decides
                                    // nothing. Scanning then moves on to the next row without
                                    // searching the other documents.
                                    if (elementWasValid)
                                    {
                                        if (e != null && e.Category != null && e.Category.Id != null)
                                        {
                                            if (CutDocuments.HostCategories.Contains(e.Category.Id.IntegerValue))
                                            {
                                                goodFormatResult = false;
                                                wasValidElement = true;
                                                htmlWasChecked = true;
                                                break;
                                            }
                                            else if (CutDocuments.CuttingCategories.Contains(e.Category.Id.IntegerValue))
                                            {
                                                wasValidElement = true;
                                                htmlWasChecked = true;
                                                break;
                                            }                                           
                                        }                                        
                                    }
                                    else
                                    {
                                        // search in other documents
                                        foreach (Document doc in CutDocuments.AllDocuments)
                                        {
                                            // Each document is searched for the id without the
                                            // validity checks, and the first element in a host or
                                            // cutting category decides. The inner break leaves
                                            // only the document loop, so it is wasValidElement
                                            // that ends the row loop.
                                            e = CollectorUtils.GetElement(doc, pipeId);
                                            if (e != null && e.Category != null && e.Category.Id != null)
                                            {
                                                if (CutDocuments.HostCategories.Contains(e.Category.Id.IntegerValue))
                                                {
                                                    goodFormatResult = false;
                                                    wasValidElement = true;
                                                    htmlWasChecked = true;
                                                    break;
                                                }
                                                else if (CutDocuments.CuttingCategories.Contains(e.Category.Id.IntegerValue))
                                                {
                                                    wasValidElement = true;
                                                    htmlWasChecked = true;
                                                    break;
                                                }
                                            }                                            
                                        }
                                    }
                                }
                            }
                        }
                        if (wasValidElement)
                            break;

                    }
                    catch
                    { }
                }
            }
            return goodFormatResult;
        }

        /// <summary>
        /// Applies the same two-word rule to the last host segment. Returns null when the rule
        /// fails or the parsing throws.
        /// </summary>
        private static ElementId GetHostId(string[] hostCell)
        {            
            ElementId hostId = null;
            try
            {
                // get the Element Id of element that cuts
                string[] hostCellFirstSpace = hostCell[hostCell.Length - 1].Trim().Split(' ');
                int hostId2;
                if (hostCellFirstSpace.Length == 2 && int.TryParse(hostCellFirstSpace[1], out hostId2))
                {
                    hostId = new ElementId(hostId2);
                }
            }
            catch { }
            return hostId;
        }

        // pipe variable should be collected before for better performance in ElementPair
        private ElementPair AddElementPair(Element pipe, Element host, string[] hostCell)
        {
            // Builds a pair only when both elements are present. The host cell's last segment is
            // checked again, and a wrong format shows a message box and returns null. The cutting
            // element's category name comes from the host cell at index Length - 4, which is index
            // 1 in the five-segment example. When that index is 0 or less, the trimmed first
            // segment is used instead. The host file name is set only when the first segment
            // contains ".rvt" (a case-sensitive check), and it is stored untrimmed.
            if (pipe != null && host != null)
            {
                // get the Element Id of element that cuts
                string[] hostCellFirstSpace = hostCell[hostCell.Length - 1].Trim().Split(' ');
                if (hostCellFirstSpace.Length != 2)
                {
                    MessageBox.Show(Localization.GetString("messageWrongFormat"),
                        ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }

                ElementPair pair = new ElementPair(pipe, host);
                pair.CuttingElement.RvtFileName = pipe.Document.Title;
                int index = hostCell.Length - 1 - 3;
                pair.CuttingElement.CutCategoryName = hostCell[0].Trim();
                if (index > 0)
                {
                    pair.CuttingElement.CutCategoryName = hostCell[index].Trim();
                }

                if (hostCell[0].Contains(".rvt"))
                {
                    pair.HostElement.RvtFileName = hostCell[0];
                }
                return pair;
            }
            return null;
        }
    }
}
