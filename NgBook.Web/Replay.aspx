<%@ Page Language="C#" Inherits="NgBook.Web.Replay" %>
