using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.Openings.Serialization
{
    /// <summary>The older cut-opening model: a cut, the list of its pairs.</summary>
    public class CORvtCut
    {
        public List<PelreLiaElementPair> Elements = new List<PelreLiaElementPair>();
    }

    /// <summary>A pair of the older model: the cutting element (Main) and the element it cuts (Linked).</summary>
    public class PelreLiaElementPair
    {
        public PelreLiaCutElement Main = new PelreLiaCutElement();
        public PelreLiaCutElement Linked = new PelreLiaCutElement();
    }

    public enum CORvtCutElementForm
    {
        Rectangle,
        Cylinder
    }

    /// <summary>An element of a pair: its id, its section form and that of its opening, sizes and cut offset.</summary>
    public class PelreLiaCutElement
    {
        public int Id = -1;
        public CORvtCutElementForm ElementForm;
        public CORvtCutElementForm CurrentElementForm;
        public double Offset;
        public PelreLiaOpeningDimentions Dimentions = new PelreLiaOpeningDimentions();
        public PelreLiaOpeningDimentions InsertedDimentions;
    }

    /// <summary>Sizes: Dim1 the height or diameter, Dim2 the width.</summary>
    public class PelreLiaOpeningDimentions
    {
        public double Dim1;
        public double Dim2;
    }
}
