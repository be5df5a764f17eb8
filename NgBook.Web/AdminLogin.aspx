<%@ Page Language="C#" Inherits="NgBook.Web.AdminLogin" %>
