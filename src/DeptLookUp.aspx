<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.DeptLookUp" %>
<html>
<head>
<meta charset="utf-8">
<title><%= search %></title>
<script>
// Hands the filled fields to the list's own and runs the list's search.
function Sure() {
	var fields = { textfield: 'textfield', txtPrincipal: 'DeptPrincipalName', txtLeader: 'UpperLeaderName' };
	for (var id in fields)
		opener.document.getElementById(fields[id]).value = document.getElementById(id).value;
	opener.__doPostBack('DGDeptList', '<%= search %>');
	window.close();
}
</script>
</head>
<body>
<form runat="server">
<table>
	<tr><td><asp:Label id="tdKeyWord" runat="server" /></td><td><input id="textfield" type="text" runat="server" /></td></tr>
	<tr><td>部门负责人：</td><td><input id="txtPrincipal" type="text" runat="server" /></td></tr>
	<tr><td>分管领导：</td><td><input id="txtLeader" type="text" runat="server" /></td></tr>
</table>
<input type="button" value="<%= sure %>" onclick="Sure()" /> <input type="button" value="<%= Can %>" onclick="window.close()" />
</form>
</body>
</html>
