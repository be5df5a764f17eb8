<%@ Page Language="C#" Inherits="NgBook.Web.Index" %>
