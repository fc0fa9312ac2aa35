// Stand-in for CrystalDecisions.CrystalReports.Engine (SAP Crystal Reports for .NET).
// A report file (.rpt) is here a small XML file: <Report> with <Section Name=".." [Suppress] [NewPageBefore]
// [Fields="a,b"] [Chart="a[,b]"]> elements holding <Text Name=".." [Kind="FieldHeadingObject"]>..</Text> and nested
// <Report> subreports; a report exported as CrystalReport also holds its data as <Row field=".."/> elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component
    {
        private readonly ReportDefinition m_definition = new ReportDefinition();
        private readonly List<ReportDocument> m_subreports = new List<ReportDocument>();
        internal readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();

        public ReportDefinition ReportDefinition
        {
            get { return m_definition; }
        }

        public List<ReportDocument> Subreports
        {
            get { return m_subreports; }
        }

        public void Load(string filename)
        {
            if (Path.DirectorySeparatorChar == '/')
            {
                filename = filename.Replace('\\', '/');
            }
            Read(XDocument.Load(filename).Root);
        }

        /// <summary>
        /// Crystal Reports also accepts a DataSet or a DataTable here. This stub casts the source
        /// to IEnumerable, so either of those would throw. It reads only the members named by the
        /// sections' Fields and Chart, taking each from a public field or property, and keeps every
        /// value as a string: a null value or a missing member becomes an empty string.
        /// </summary>
        public void SetDataSource(object dataSource)
        {
            Rows.Clear();
            var fields = m_definition.Sections.SelectMany(s => s.Fields.Concat(s.Chart != null ? s.Chart.Split(',') : new string[0])).Distinct().ToList();
            foreach (object item in (IEnumerable)dataSource)
            {
                var row = new Dictionary<string, string>();
                foreach (string field in fields)
                {
                    var member = item.GetType().GetMember(field).FirstOrDefault();
                    object value = member is System.Reflection.FieldInfo ? ((System.Reflection.FieldInfo)member).GetValue(item)
                        : member is System.Reflection.PropertyInfo ? ((System.Reflection.PropertyInfo)member).GetValue(item, null) : null;
                    row[field] = value == null ? "" : value.ToString();
                }
                Rows.Add(row);
            }
        }

        public void Close()
        {
            m_definition.Sections.Clear();
            m_subreports.Clear();
            Rows.Clear();
        }

        public Stream ExportToStream(ExportFormatType formatType)
        {
            return new MemoryStream(ReportWriter.Write(this, formatType));
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllBytes(fileName, ReportWriter.Write(this, formatType));
        }

        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            byte[] data = ReportWriter.Write(this, formatType);
            response.Clear();
            response.ContentType = ReportWriter.ContentType(formatType);
            response.AddHeader("Content-Disposition", string.Format("{0}; filename=\"{1}{2}\"",
                asAttachment ? "attachment" : "inline", attachmentName, ReportWriter.Extension(formatType)));
            response.BinaryWrite(data);
            response.End();
        }

        internal void Read(XElement report)
        {
            m_definition.Sections.Clear();
            m_subreports.Clear();
            Rows.Clear();
            foreach (XElement s in report.Elements("Section"))
            {
                var section = new Section((string)s.Attribute("Name"));
                section.SectionFormat.EnableSuppress = (bool?)s.Attribute("Suppress") ?? false;
                section.SectionFormat.EnableNewPageBefore = (bool?)s.Attribute("NewPageBefore") ?? false;
                section.Fields = ((string)s.Attribute("Fields") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                section.Chart = (string)s.Attribute("Chart");
                foreach (XElement t in s.Elements("Text"))
                {
                    var kind = (string)t.Attribute("Kind") == "FieldHeadingObject" ? ReportObjectKind.FieldHeadingObject : ReportObjectKind.TextObject;
                    section.ReportObjects.Add(new TextObject((string)t.Attribute("Name"), kind, t.Value));
                }
                foreach (XElement r in s.Elements("Report"))
                {
                    var subreport = new ReportDocument();
                    subreport.Read(r);
                    section.Subreports.Add(subreport);
                    m_subreports.Add(subreport);
                }
                m_definition.Sections.Add(section);
            }
            Rows.AddRange(report.Elements("Row").Select(r => r.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value)));
        }

        internal XElement Write()
        {
            return new XElement("Report",
                m_definition.Sections.Select(s => new XElement("Section",
                    new XAttribute("Name", s.Name),
                    new XAttribute("Suppress", s.SectionFormat.EnableSuppress),
                    new XAttribute("NewPageBefore", s.SectionFormat.EnableNewPageBefore),
                    s.Fields.Length > 0 ? new XAttribute("Fields", string.Join(",", s.Fields)) : null,
                    s.Chart != null ? new XAttribute("Chart", s.Chart) : null,
                    s.ReportObjects.OfType<TextObject>().Select(t => new XElement("Text", new XAttribute("Name", t.Name ?? ""),
                        new XAttribute("Kind", t.Kind.ToString()), t.Text)),
                    s.Subreports.Select(r => r.Write()))),
                Rows.Select(r => new XElement("Row", r.Select(f => new XAttribute(f.Key, f.Value)))));
        }
    }

    public class ReportClass : ReportDocument
    {
        public virtual string ResourceName { get; set; }

        public virtual bool NewGenerator { get; set; }

        public virtual string FullResourceName { get; set; }
    }

    public class ReportDefinition
    {
        private readonly Sections m_sections = new Sections();

        public Sections Sections
        {
            get { return m_sections; }
        }
    }

    public class Sections : List<Section>
    {
        public Section this[string name]
        {
            get
            {
                Section section = Find(s => s.Name == name);
                if (section == null)
                {
                    throw new IndexOutOfRangeException("Invalid section name: " + name);
                }
                return section;
            }
        }
    }

    public class Section
    {
        private readonly SectionFormat m_format = new SectionFormat();
        private readonly ReportObjects m_objects = new ReportObjects();
        internal string[] Fields = new string[0];
        internal string Chart;
        internal readonly List<ReportDocument> Subreports = new List<ReportDocument>();

        internal Section(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public SectionFormat SectionFormat
        {
            get { return m_format; }
        }

        public ReportObjects ReportObjects
        {
            get { return m_objects; }
        }
    }

    public class SectionFormat
    {
        public bool EnableSuppress { get; set; }

        public bool EnableNewPageBefore { get; set; }
    }

    public class ReportObjects : List<ReportObject>
    {
        public ReportObject this[string name]
        {
            get { return Find(o => o.Name == name); }
        }
    }

    public class ReportObject
    {
        internal ReportObject(string name, ReportObjectKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public string Name { get; private set; }

        public ReportObjectKind Kind { get; private set; }
    }

    public class TextObject : ReportObject
    {
        internal TextObject(string name, ReportObjectKind kind, string text)
            : base(name, kind)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
