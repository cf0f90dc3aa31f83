// Stand-in for the maker's XlsxUtility, written from its callers (008 GalleTor.Revit.ExcelReader): the package,
// its workbook and worksheets, and theme colours with tint. EPPlus 4.5.3.3 does the reading.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using OfficeOpenXml;

namespace XlsxUtility
{
    public class EReaderPack
    {
        public EReaderPack(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            bytes.Position = 0;
            Workbook = new EReaderWorkbook(new ExcelPackage(bytes).Workbook, ReadTheme(bytes.ToArray()));
        }

        public EReaderWorkbook Workbook { get; }

        // The theme part is found as Excel finds it: package -> officeDocument (the workbook) -> theme.
        static XmlDocument ReadTheme(byte[] bytes)
        {
            using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
            {
                string workbook = Target(zip, "", "officeDocument");
                string theme = workbook == null ? null : Target(zip, workbook, "theme");
                var entry = theme == null ? null : zip.GetEntry(theme);
                if (entry == null) return null;
                var doc = new XmlDocument();
                using (var s = entry.Open()) doc.Load(s);
                return doc;
            }
        }

        static string Target(ZipArchive zip, string part, string type)
        {
            int slash = part.LastIndexOf('/') + 1;
            var rels = zip.GetEntry(part.Substring(0, slash) + "_rels/" + part.Substring(slash) + ".rels");
            if (rels == null) return null;
            var doc = new XmlDocument();
            using (var s = rels.Open()) doc.Load(s);
            var rel = doc.DocumentElement.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => e.GetAttribute("Type").EndsWith("/" + type));
            if (rel == null) return null;
            return new Uri(new Uri("http://package/" + part), rel.GetAttribute("Target")).AbsolutePath.TrimStart('/');
        }
    }

    public class EReaderWorkbook
    {
        const string DrawingMl = "http://schemas.openxmlformats.org/drawingml/2006/main";

        readonly ExcelWorkbook workbook;

        internal EReaderWorkbook(ExcelWorkbook workbook, XmlDocument themesXml)
        {
            this.workbook = workbook;
            ThemesXml = themesXml;
            Worksheets = new EReaderWsheets(workbook.Worksheets);
        }

        public EReaderWsheets Worksheets { get; }

        /// <summary>The workbook's theme part (theme1.xml), or null when the file has none.</summary>
        public XmlDocument ThemesXml { get; }

        /// <summary>
        /// The colour of theme index <paramref name="theme"/> with <paramref name="tint"/> applied, as "FFRRGGBB" like
        /// EPPlus's Rgb. Index 0..3 are lt1, dk1, lt2, dk2 (Excel swaps the first two pairs of the scheme), then
        /// accent1..6, hlink, folHlink. The tint moves the luminance in HLS as Excel does: L*(1+tint) when darker,
        /// L*(1-tint)+tint when lighter.
        /// </summary>
        public string CalculateRGB(string theme, decimal tint)
        {
            int index = int.Parse(theme, CultureInfo.InvariantCulture);
            if (index < 4) index ^= 1;
            var scheme = (XmlElement)ThemesXml.GetElementsByTagName("clrScheme", DrawingMl)[0];
            var colour = scheme.ChildNodes.OfType<XmlElement>().ElementAt(index).ChildNodes.OfType<XmlElement>().First();
            string hex = colour.LocalName == "sysClr" ? colour.GetAttribute("lastClr") : colour.GetAttribute("val");

            double[] rgb = Enumerable.Range(0, 3).Select(i => int.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber) / 255.0).ToArray();
            double max = rgb.Max(), min = rgb.Min(), l = (max + min) / 2, h = 0, s = 0, d = max - min;
            if (d > 0)
            {
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
                h = max == rgb[0] ? (rgb[1] - rgb[2]) / d + (rgb[1] < rgb[2] ? 6 : 0)
                  : max == rgb[1] ? (rgb[2] - rgb[0]) / d + 2
                  : (rgb[0] - rgb[1]) / d + 4;
                h /= 6;
            }

            double t = (double)tint;
            l = t < 0 ? l * (1 + t) : l * (1 - t) + t;

            double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            return "FF" + string.Concat(new[] { h + 1 / 3.0, h, h - 1 / 3.0 }
                .Select(x => ((int)Math.Round(255 * Hue(p, q, x), MidpointRounding.AwayFromZero)).ToString("X2")));
        }

        static double Hue(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1 / 6.0) return p + (q - p) * 6 * t;
            if (t < 1 / 2.0) return q;
            if (t < 2 / 3.0) return p + (q - p) * (2 / 3.0 - t) * 6;
            return p;
        }
    }

    public class EReaderWsheets
    {
        readonly ExcelWorksheets worksheets;

        internal EReaderWsheets(ExcelWorksheets worksheets) { this.worksheets = worksheets; }

        /// <summary>The sheet of that name, or null when there is none.</summary>
        public EReaderWsheet this[string name]
        {
            get
            {
                var ws = worksheets[name];
                return ws == null ? null : new EReaderWsheet(ws);
            }
        }
    }
}
