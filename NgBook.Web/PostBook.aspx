<%@ Page Language="C#" Inherits="NgBook.Web.PostBook" %>
