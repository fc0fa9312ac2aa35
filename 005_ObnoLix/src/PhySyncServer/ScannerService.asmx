<%@ WebService Language="C#" Class="ScannerService" %>
