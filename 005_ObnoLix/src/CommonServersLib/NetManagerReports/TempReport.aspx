<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TempReport.aspx.cs" Inherits="ObnoLix.Reports.TempReport" %>
<%@ Register Assembly="CrystalDecisions" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head><title>Report</title></head>
<body>
    <form id="form1" runat="server">
        <CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" ReportSourceID="CrystalReportSource1" />
        <CR:CrystalReportSource ID="CrystalReportSource1" runat="server" />
    </form>
</body>
</html>
