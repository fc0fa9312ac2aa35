<%@ Application Language="C#" Inherits="ObnoLix.Global" %>
