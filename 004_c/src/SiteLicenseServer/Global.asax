<%@ Application Language="C#" Inherits="SiteLicenseServer.Global" %>
