<%@ Page Language="C#" Inherits="NgBook.Web.Logout" %>
