<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.OrganManage.OrganManage" %>
<%@ Register TagPrefix="uc" TagName="OrganTree" Src="OrganTree.ascx" %>
<html>
<head>
<meta charset="utf-8">
<title><%= Title %></title>
<script>
// Draws the tree afresh from this page, after a department is added, modified, deleted or sorted.
function refreshTree() {
	var x = new XMLHttpRequest();
	x.open('GET', location.href, false);
	x.send();
	document.getElementById('tree').innerHTML = new DOMParser().parseFromString(x.responseText, 'text/html').getElementById('tree').innerHTML;
}
</script>
</head>
<body>
<table width="100%" height="95%">
	<tr>
		<td id="tree" width="220" valign="top"><uc:OrganTree id="OrganTree" runat="server" /></td>
		<td valign="top"><iframe name="DeptList" src="DeptList.aspx?nodeid=<%= HttpUtility.UrlEncode(strSelectedID) %>" width="100%" height="600" frameborder="0"></iframe></td>
	</tr>
</table>
</body>
</html>
