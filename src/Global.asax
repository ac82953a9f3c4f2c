<%@ Application Language="C#" Inherits="UI.tsbReports.Web.Global" %>
