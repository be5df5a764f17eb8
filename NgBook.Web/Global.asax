<%@ Application Language="C#" Inherits="NgBook.Web.Global" %>
