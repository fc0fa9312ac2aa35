<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportPage.aspx.cs" Inherits="ObnoLix.Reports.ReportPage" %>
<%@ Register Assembly="CrystalDecisions" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report</title></head>
<body>
    <form id="reportForm" runat="server">
        <CR:CrystalReportViewer ID="crystalReportViewer" runat="server" />
    </form>
</body>
</html>
