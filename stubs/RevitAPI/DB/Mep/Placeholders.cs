// Stand-in for the Revit API (Autodesk.Revit.DB.Plumbing.PlumbingUtils): pipe placeholders join without fittings;
// the connectors that meet at the junction are all connected to each other, and a placeholder that runs through the
// junction is split there first.
using System.Collections.Generic;
using System.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB.Plumbing
{
    public static class PlumbingUtils
    {
        const double Tolerance = 1e-3;

        public static bool ConnectPipePlaceholdersAtTee(Document document, Connector connector1, Connector connector2, Connector connector3) =>
            Join(document, new[] { connector1, connector2, connector3 });

        public static bool ConnectPipePlaceholdersAtCross(Document document, Connector connector1, Connector connector2, Connector connector3, Connector connector4) =>
            Join(document, new[] { connector1, connector2, connector3, connector4 });

        // Two placeholders that cross each other.
        public static bool ConnectPipePlaceholdersAtCross(Document document, ElementId placeholder1Id, ElementId placeholder2Id) =>
            JoinAtCrossing(document, new[] { placeholder1Id, placeholder2Id });

        // A placeholder that runs through the junction and two that end there.
        public static bool ConnectPipePlaceholdersAtCross(Document document, ElementId placeholder1Id, ElementId placeholder2Id, ElementId placeholder3Id) =>
            JoinAtCrossing(document, new[] { placeholder1Id, placeholder2Id, placeholder3Id });

        static Pipe Placeholder(Document document, Element element) =>
            element is Pipe p && p.IsPlaceholder && p.Document == document && p.Curve is Line ? p
            : throw new ArgumentException("The element " + element?.Id + " is not a straight pipe placeholder of the document.");

        // False when the connectors do not meet at one point.
        static bool Join(Document document, Connector[] connectors)
        {
            if (document == null || connectors.Any(c => c == null)) throw new Autodesk.Revit.Exceptions.ArgumentNullException(document == null ? "document" : "connector");
            document.CheckModifiable();
            foreach (var c in connectors) Placeholder(document, c.Owner);
            if (connectors.Select(c => c.Owner.Id).Distinct().Count() != connectors.Length) throw new ArgumentException("The placeholders must be different.");
            if (connectors.Any(c => c.Origin.DistanceTo(connectors[0].Origin) > Tolerance)) return false;
            for (int a = 0; a < connectors.Length; a++)
                for (int b = a + 1; b < connectors.Length; b++)
                    if (!connectors[a].IsConnectedTo(connectors[b])) connectors[a].ConnectTo(connectors[b]);
            return true;
        }

        // False when the placeholders do not meet at one point on each of them.
        static bool JoinAtCrossing(Document document, ElementId[] ids)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            document.CheckModifiable();
            var pipes = ids.Select(id => Placeholder(document, document.GetElement(id))).ToList();
            if (pipes.Select(p => p.Id).Distinct().Count() != pipes.Count) throw new ArgumentException("The placeholders must be different.");
            var lines = pipes.Select(p => (Line)p.Curve).ToList();
            var pair = (from i in Enumerable.Range(0, lines.Count) from j in Enumerable.Range(0, lines.Count) where i < j
                        orderby lines[i].Direction.CrossProduct(lines[j].Direction).GetLength() descending select (i, j)).First();
            Line la = lines[pair.i], lb = lines[pair.j];
            if (la.Direction.CrossProduct(lb.Direction).GetLength() < 1e-6) return false;
            XYZ w = la.Origin - lb.Origin;
            double B = la.Direction.DotProduct(lb.Direction), D = la.Direction.DotProduct(w), E = lb.Direction.DotProduct(w), den = 1 - B * B;
            XYZ pa = la.Origin + la.Direction * ((B * E - D) / den), pb = lb.Origin + lb.Direction * ((E - B * D) / den);
            if (pa.DistanceTo(pb) > Tolerance) return false;
            XYZ x = (pa + pb) / 2;

            // Each placeholder meets x at an end or runs through it; anything else refuses before the model changes.
            var through = new List<Pipe>();
            var ends = new List<Connector>();
            for (int k = 0; k < pipes.Count; k++)
            {
                Line l = lines[k];
                double s = (x - l.Origin).DotProduct(l.Direction);
                if ((l.Origin + l.Direction * s).DistanceTo(x) > Tolerance || s < -Tolerance || s > l.Length + Tolerance) return false;
                if (s <= Tolerance) ends.Add(pipes[k].ConnectorManager.Lookup(0));
                else if (s >= l.Length - Tolerance) ends.Add(pipes[k].ConnectorManager.Lookup(1));
                else through.Add(pipes[k]);
            }
            foreach (var p in through)
            {
                var rest = p.SplitAt(x);
                ends.Add(p.ConnectorManager.Lookup(1));
                ends.Add(rest.ConnectorManager.Lookup(0));
            }
            return Join(document, ends.ToArray());
        }
    }
}
