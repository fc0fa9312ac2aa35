<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="ObnoLix.Index" %>
<!DOCTYPE html>
<html>
<head><title>ObnoLix</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label1" runat="server" Text="User" />
        <asp:TextBox ID="UserText" runat="server" />
        <asp:Label ID="Label2" runat="server" Text="Password" />
        <asp:TextBox ID="PassText" runat="server" TextMode="Password" />
        <asp:Button ID="SubmitBtn" runat="server" Text="Login" OnClick="SubmitBtn_Click" />
        <asp:Label ID="ResponseLbl" runat="server" />
    </form>
</body>
</html>
