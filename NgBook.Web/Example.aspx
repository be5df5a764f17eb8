<%@ Page Language="C#" Inherits="NgBook.Web.Example" %>
