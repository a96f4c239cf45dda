<%@ Application Inherits="KendoSandbox.MvcApplication" Language="C#" %>
