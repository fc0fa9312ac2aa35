// Stand-in for the Crystal Reports export and viewer rendering: writes the visible sections of a report
// (text objects, field headings, data rows, chart sections as counts per value of their fields, subreports) as plain documents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    internal static class ReportWriter
    {
        private const int LINES_PER_PAGE = 60;

        internal static byte[] Write(ReportDocument report, ExportFormatType formatType)
        {
            switch (formatType)
            {
                case ExportFormatType.CrystalReport:
                    return Encoding.UTF8.GetBytes(report.Write().ToString());
                case ExportFormatType.PortableDocFormat:
                    // PDF and Word exports here are plain line listings in one font, without the
                    // report's layout, positions or formatting, unlike Crystal Reports, which
                    // renders the designed pages.
                    return Pdf(Lines(report));
                case ExportFormatType.WordForWindows:
                    return Rtf(Lines(report));
                case ExportFormatType.Excel:
                    // Excel here gives UTF-8 CSV text with a byte-order mark, and ContentType and
                    // Extension match that, unlike the Crystal Reports Excel export, which writes
                    // a binary Excel workbook.
                    return Csv(Lines(report));
            }
            throw new NotSupportedException("Export format not supported: " + formatType);
        }

        internal static string ContentType(ExportFormatType formatType)
        {
            switch (formatType)
            {
                case ExportFormatType.PortableDocFormat: return "application/pdf";
                case ExportFormatType.WordForWindows: return "application/rtf";
                case ExportFormatType.Excel: return "text/csv";
            }
            return "application/octet-stream";
        }

        internal static string Extension(ExportFormatType formatType)
        {
            switch (formatType)
            {
                case ExportFormatType.PortableDocFormat: return ".pdf";
                case ExportFormatType.WordForWindows: return ".rtf";
                case ExportFormatType.Excel: return ".csv";
            }
            return ".rpt";
        }

        internal static string Html(ReportDocument report)
        {
            var html = new StringBuilder("<table class=\"crystalReport\">");
            foreach (string[] line in Lines(report).Where(l => l != null))
            {
                html.Append("<tr>").Append(string.Concat(line.Select(c => "<td>" + WebUtility.HtmlEncode(c) + "</td>"))).Append("</tr>");
            }
            return html.Append("</table>").ToString();
        }

        // The visible content, one array of cells per line; null starts a new page.
        private static List<string[]> Lines(ReportDocument report)
        {
            var lines = new List<string[]>();
            foreach (Section section in report.ReportDefinition.Sections.Where(s => !s.SectionFormat.EnableSuppress))
            {
                if (section.SectionFormat.EnableNewPageBefore)
                {
                    lines.Add(null);
                }
                var texts = section.ReportObjects.OfType<TextObject>().Where(t => !string.IsNullOrEmpty(t.Text)).ToList();
                lines.AddRange(texts.Where(t => t.Kind == ReportObjectKind.TextObject).SelectMany(t => t.Text.TrimEnd('\r', '\n').Split('\n')).Select(t => new[] { t.TrimEnd('\r') }));
                string[] headings = texts.Where(t => t.Kind == ReportObjectKind.FieldHeadingObject).Select(t => t.Text).ToArray();
                if (headings.Length > 0)
                {
                    lines.Add(headings);
                }
                lines.AddRange(report.Rows.Select(r => section.Fields.Select(f => r.ContainsKey(f) ? r[f] : "").ToArray()).Where(l => l.Length > 0));
                if (section.Chart != null)
                {
                    string[] chartFields = section.Chart.Split(',');
                    lines.AddRange(report.Rows.GroupBy(r => string.Join(" / ", chartFields.Select(f => r.ContainsKey(f) ? r[f] : "")))
                        .Select(g => new[] { g.Key, g.Count().ToString() }));
                }
                foreach (ReportDocument subreport in section.Subreports)
                {
                    lines.AddRange(Lines(subreport));
                }
            }
            return lines;
        }

        private static byte[] Csv(List<string[]> lines)
        {
            var csv = new StringBuilder();
            foreach (string[] line in lines.Where(l => l != null))
            {
                csv.Append(string.Join(",", line.Select(c => "\"" + c.Replace("\"", "\"\"") + "\""))).Append("\r\n");
            }
            return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray();
        }

        private static byte[] Rtf(List<string[]> lines)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\fs18 ");
            foreach (string[] line in lines)
            {
                rtf.Append(line == null ? @"\page " : string.Join(@"\tab ", line.Select(RtfEscape)) + @"\par ");
            }
            return Encoding.ASCII.GetBytes(rtf.Append("}").ToString());
        }

        private static string RtfEscape(string text)
        {
            var escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    escaped.Append('\\').Append(c);
                else if (c > 127)
                    escaped.Append(@"\u").Append((short)c).Append('?');
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        // A minimal PDF 1.4: Helvetica text, LINES_PER_PAGE lines per A4 page.
        private static byte[] Pdf(List<string[]> lines)
        {
            var pages = new List<List<string>> { new List<string>() };
            foreach (string[] line in lines)
            {
                if (line == null ? pages.Last().Count > 0 : pages.Last().Count == LINES_PER_PAGE)
                {
                    pages.Add(new List<string>());
                }
                if (line != null)
                {
                    pages.Last().Add(string.Join("   ", line));
                }
            }
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                string content = "BT /F1 9 Tf 12 TL 40 800 Td " + string.Concat(pages[i].Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T* ")) + "ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            // one byte per character (Latin-1), so string lengths are byte offsets
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            pdf.Append(string.Concat(offsets.Select(o => o.ToString("D10") + " 00000 n \n")));
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf.ToString());
        }
    }
}
