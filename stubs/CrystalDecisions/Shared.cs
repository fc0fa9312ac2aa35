// Stand-in for CrystalDecisions.Shared (SAP Crystal Reports for .NET): the export formats, object kinds and request data the code uses.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        NoFormat = 0,
        CrystalReport = 1,
        WordForWindows = 3,
        Excel = 4,
        PortableDocFormat = 5
    }

    public enum ReportObjectKind
    {
        TextObject = 2,
        FieldHeadingObject = 12
    }

    public class ExportOptions
    {
    }

    public class RequestContext
    {
    }
}
