<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.XmlHttp" %>
