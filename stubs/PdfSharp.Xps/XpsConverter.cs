// Stand-in for PdfSharp.Xps (not served): converts one document of an XPS file to a PDF file. Only
// the text is carried over (each Glyphs run, at its place and size, in Helvetica); drawings and
// images are left out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml.Linq;
using PdfSharp.Xps.XpsModel;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        private static readonly XNamespace Xps = "http://schemas.microsoft.com/xps/2005/06";

        public static void Convert(XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            var pages = new List<string[]>();
            foreach (var page in xpsDocument.GetPages(docIndex))
            {
                double height = Number(page, "Height") * 0.75;
                var content = new StringBuilder("BT\n");
                AddText(page, Matrix.Identity, height, content);
                content.Append("ET\n");
                pages.Add(new[] { Fixed(Number(page, "Width") * 0.75), Fixed(height), content.ToString() });
            }
            File.WriteAllBytes(pdfFilename, WritePdf(pages));
        }

        /// <summary>
        /// Adds the Glyphs runs of an element and its children, placed through their
        /// RenderTransform matrices (XPS units are 1/96 inch, PDF units 1/72 inch).
        /// </summary>
        private static void AddText(XElement element, Matrix transform, double pageHeight, StringBuilder content)
        {
            var own = (string)element.Attribute("RenderTransform");
            if (own != null && !own.StartsWith("{"))
                transform = Matrix.Parse(own) * transform;
            if (element.Name == Xps + "Glyphs")
            {
                string text = (string)element.Attribute("UnicodeString") ?? "";
                if (text.StartsWith("{}"))
                    text = text.Substring(2);
                var origin = transform.Transform(new System.Windows.Point(Number(element, "OriginX"), Number(element, "OriginY")));
                double size = Number(element, "FontRenderingEmSize") * Math.Sqrt(Math.Abs(transform.Determinant)) * 0.75;
                content.Append("/F1 ").Append(Fixed(size)).Append(" Tf 1 0 0 1 ").Append(Fixed(origin.X * 0.75)).Append(' ').Append(Fixed(pageHeight - origin.Y * 0.75)).Append(" Tm (").Append(Escape(text)).Append(") Tj\n");
            }
            foreach (var child in element.Elements())
                AddText(child, transform, pageHeight, content);
        }

        private static double Number(XElement element, string name)
        {
            var value = (string)element.Attribute(name);
            return value == null ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        private static string Fixed(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A PDF string in WinAnsi; characters outside Latin-1 become "?".
        /// </summary>
        private static string Escape(string text)
        {
            var result = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '(' || c == ')' || c == '\\')
                    result.Append('\\').Append(c);
                else if (c < 32 || c > 255)
                    result.Append('?');
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// A PDF file of the pages (width, height, content stream), with one Helvetica font.
        /// </summary>
        private static byte[] WritePdf(List<string[]> pages)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + pages[i][0] + " " + pages[i][1] + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(pages[i][2]) + " >>\nstream\n" + pages[i][2] + "endstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            foreach (var body in objects)
            {
                offsets.Add(Latin1.GetByteCount(pdf.ToString()));
                pdf.Append(offsets.Count).Append(" 0 obj\n").Append(body).Append("\nendobj\n");
            }
            int xref = Latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Latin1.GetBytes(pdf.ToString());
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    }
}
