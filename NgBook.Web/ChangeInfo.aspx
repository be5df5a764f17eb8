<%@ Page Language="C#" Inherits="NgBook.Web.ChangeInfo" %>
