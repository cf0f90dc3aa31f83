/*
 * Wraps Document.Create.NewFamilyInstance overloads in helpers that check the document and symbol,
 * activate the symbol if it is inactive, and then place the instance. Each helper returns null
 * when the document or symbol is null or when creation throws, so exceptions never reach the
 * caller. Activation and creation both modify the document, so calls need an open transaction on
 * it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


namespace GalleTor.ElementUtils.CreateElementUtils
{
    public static class CreateFamilyInstanceUtils
    {
        /// <summary>
        /// Each helper calls this before placing, because placement needs an active symbol. A
        /// failure here is swallowed, leaving the create call that follows to succeed or fail on
        /// its own.
        /// </summary>
        public static void ActivateSymbolIfNeeded(FamilySymbol symbol)
        {
            try
            {
                if (symbol.IsActive == false)
                {
                    symbol.Activate();
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Curve-driven placement along curve, associated with level.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
           Autodesk.Revit.DB.Document doc,
           Autodesk.Revit.DB.Curve curve,
           Autodesk.Revit.DB.FamilySymbol symbol,
           Autodesk.Revit.DB.Level level,
           Autodesk.Revit.DB.Structure.StructuralType structuralType)
        {

            // fi is never assigned, so every fallback path in these helpers returns null.
            FamilyInstance fi = null;
            try
            {
                // Only doc and symbol are checked. A null or unsuitable curve, level or other
                // argument makes the API throw, which also ends in null.
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(curve, symbol, level, structuralType);
                }

            }
            catch
            {

            }

            return fi;
        }


        /// <summary>
        /// Point placement on a level, non-structural unless structuralType says otherwise.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
           Autodesk.Revit.DB.Document doc,
           Autodesk.Revit.DB.XYZ location,
           Autodesk.Revit.DB.FamilySymbol symbol,
           Autodesk.Revit.DB.Level level,
           Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.NonStructural)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(location, symbol, level, structuralType);
                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Hosted point placement that takes both a host and a level.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
           Autodesk.Revit.DB.Document doc,
           Autodesk.Revit.DB.XYZ location,
           Autodesk.Revit.DB.FamilySymbol symbol,
           Autodesk.Revit.DB.Element host,
           Autodesk.Revit.DB.Level level,
           Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.NonStructural)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(location, symbol, host, level, structuralType);

                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Face-based placement along position on the given face.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
            Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.Face face,
            Autodesk.Revit.DB.Line position,
            Autodesk.Revit.DB.FamilySymbol symbol)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(face, position, symbol);

                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// View-specific line-based placement in specView.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
            Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.Line line,
            Autodesk.Revit.DB.FamilySymbol symbol,
            Autodesk.Revit.DB.View specView)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(line, symbol, specView);
                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Face-based placement along position on the face that reference points to.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
            Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.Reference reference,
            Autodesk.Revit.DB.Line position,
            Autodesk.Revit.DB.FamilySymbol symbol)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol); 
                    
                    return doc.Create.NewFamilyInstance(reference, position, symbol);
                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Point placement with neither level nor host.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
            Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.XYZ location,
            Autodesk.Revit.DB.FamilySymbol symbol,
            Autodesk.Revit.DB.Structure.StructuralType structuralType)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(location, symbol, structuralType);

                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// View-specific point placement at origin in specView.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
            Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.XYZ origin,
            Autodesk.Revit.DB.FamilySymbol symbol,
            Autodesk.Revit.DB.View specView)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(origin, symbol, specView);

                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Face-based point placement, where referenceDirection orients the instance on the face.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
                Document doc,
                Face face,
                XYZ location,
                XYZ referenceDirection,
                FamilySymbol symbol
            )
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(face, location, referenceDirection, symbol);
                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Same as the face overload, but the face is given by reference.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
                Document doc,
                Reference reference,
                XYZ location,
                XYZ referenceDirection,
                FamilySymbol symbol)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(reference, location, referenceDirection, symbol);

                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Hosted point placement without a level. A call whose fourth argument is typed as Level
        /// binds to the Level overload instead, because Level is the more specific type. Cast it to
        /// Element to use it as the host here.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
                Document doc,
                XYZ location,
                FamilySymbol symbol,
                Element host,
                StructuralType structuralType = StructuralType.NonStructural)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(location, symbol, host, structuralType);
                }

            }
            catch
            {

            }

            return fi;
        }

        /// <summary>
        /// Hosted point placement, with referenceDirection orienting the instance.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(
                Document doc,
                XYZ location,
                FamilySymbol symbol,
                XYZ referenceDirection,
                Element host,
                StructuralType structuralType)
        {

            FamilyInstance fi = null;
            try
            {
                if (doc != null && symbol != null)
                {
                    ActivateSymbolIfNeeded(symbol);

                    return doc.Create.NewFamilyInstance(location, symbol, referenceDirection, host, structuralType);

                }

            }
            catch
            {

            }

            return fi;

        }
    }
}
