<%@ Page Language="C#" %>
<%@ Register Src="LicenseView.ascx" TagPrefix="uc" TagName="LicenseView" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Site license</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:LicenseView ID="licenseView" runat="server" />
    </form>
</body>
</html>
