<%@ Application Inherits="SmartClientExample.Global" Language="C#" %>
