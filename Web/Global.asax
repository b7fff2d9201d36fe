<%@ Application Inherits="Tiger.EShop.Web.Global" Language="C#" %>
