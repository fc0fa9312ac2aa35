<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="SilverlightClient.Web._Default" %>
<!DOCTYPE html>
<html>
<head><title>SilverlightClient</title></head>
<body>
    <form id="form1" runat="server">
        <div>SampleService: <a href="SampleService.svc">SampleService.svc</a></div>
    </form>
</body>
</html>
