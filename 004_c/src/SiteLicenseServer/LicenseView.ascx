<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="LicenseView.aspx.cs" Inherits="SiteLicenseServer.LicenseView" %>
<p>
    <asp:Label ID="Label4" runat="server" Text="License request:" Font-Bold="true" />
    <asp:Button ID="btnRequest" runat="server" Text="Request" OnClick="btnRequest_Click" />
</p>
<p>
    <asp:Label ID="Label1" runat="server" Text="New license file:" Font-Bold="true" />
    <asp:FileUpload ID="licenceFilePath" runat="server" />
    <asp:Button ID="btnSet" runat="server" Text="Set" OnClick="btnSet_Click" />
    <asp:Label ID="lblResult" runat="server" />
</p>
<asp:Label ID="Label3" runat="server" Text="Site license:" Font-Bold="true" />
<asp:Panel ID="panleLicenseData" runat="server">
    <asp:Table ID="tblSiteInfo" runat="server">
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">Site:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblSiteId" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">Servers:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblMaxServersCount" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">Scanners:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblMaxScannersCount" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">Channels:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblMaxChannelsCount" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">Valid to:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblValidTo" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">Status:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblIsOnline" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableHeaderCell HorizontalAlign="Left">License server:</asp:TableHeaderCell><asp:TableCell><asp:Label ID="lblOnlineUrl" runat="server" /></asp:TableCell></asp:TableRow>
    </asp:Table>
</asp:Panel>
<asp:Panel ID="panelNoLicense" runat="server">
    <asp:Label ID="lblLicenseError" runat="server" ForeColor="Red" />
</asp:Panel>
<p>
    <asp:Label ID="Label5" runat="server" Text="Servers using the license:" Font-Bold="true" />
</p>
<asp:Panel ID="panelServer" runat="server">
    <asp:Table ID="tblServers" runat="server" CellPadding="4" />
</asp:Panel>
