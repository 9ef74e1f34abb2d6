<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.DeptItem" %>
<html>
<head>
<meta charset="utf-8">
<title><%= Title %></title>
<script>
// Called when a department is saved: the opener's list and tree are drawn afresh.
function DealTree() {
	if (opener && opener.refresh)
		opener.refresh();
}
var ModifyTree = DealTree;
function pick(url) {
	window.open(url, 'pick', 'width=360,height=480');
}
</script>
</head>
<body>
<form runat="server">
<asp:Label id="lbDeptID" runat="server" />
<asp:TextBox id="txtDeptID" runat="server" style="display:none" />
<asp:RegularExpressionValidator id="Rid" runat="server" ControlToValidate="txtDeptID" ValidationExpression="\w*" Display="None" />
<table>
	<tr>
		<td id="tdDeptName" runat="server"></td>
		<td><asp:TextBox id="txtDeptName" runat="server" MaxLength="100" />
			<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtDeptName" Text="*" /></td>
	</tr>
	<tr>
		<td id="tdParent" runat="server"></td>
		<td><input id="ddlParentList" type="text" readonly runat="server" /><input id="deptid" type="hidden" runat="server" />
			<input type="button" value="<%= Select %>" onclick="pick('DeptSel.aspx?DeptID=<%= HttpUtility.UrlEncode(keys) %>')" />
			<asp:RequiredFieldValidator id="Requiredfieldvalidator2" runat="server" ControlToValidate="ddlParentList" Text="*" /></td>
	</tr>
	<tr>
		<td>部门负责人</td>
		<td><input id="txtDeptPrincipal" type="text" readonly runat="server" /><input id="deptPrincipalid" type="hidden" runat="server" />
			<input type="button" value="<%= Select %>" onclick="pick('../stubs/UserSel.aspx?id=deptPrincipalid&name=txtDeptPrincipal')" /></td>
	</tr>
	<tr>
		<td>分管领导</td>
		<td><input id="txtUpperLeader" type="text" readonly runat="server" /><input id="upperLeaderid" type="hidden" runat="server" />
			<input type="button" value="<%= Select %>" onclick="pick('../stubs/UserSel.aspx?id=upperLeaderid&name=txtUpperLeader')" /></td>
	</tr>
	<tr>
		<td id="tdSeaquence" runat="server"></td>
		<td><asp:TextBox id="txtDeptOrder" runat="server" />
			<asp:RangeValidator id="RangeValidator1" runat="server" ControlToValidate="txtDeptOrder" Type="Integer" MinimumValue="0" MaximumValue="9999" Text="*" /></td>
	</tr>
	<tr>
		<td id="tdRemark" runat="server"></td>
		<td><asp:TextBox id="txtRemark" runat="server" TextMode="MultiLine" /></td>
	</tr>
</table>
<asp:ValidationSummary id="ValidationSummary1" runat="server" />
<input id="btnYes" type="submit" runat="server" /> <input id="btnApply" type="submit" runat="server" /> <input id="btnCancel" type="button" runat="server" onclick="window.close()" />
</form>
<script>
// Mono writes the buttons' validation call into onclick with unescaped quotes, which the browser
// drops: the buttons that validate run it from here.
['btnYes', 'btnApply'].forEach(function (id) {
	var button = document.getElementById(id);
	if (button && button.getAttribute('onclick'))
		button.onclick = function () { return Page_ClientValidate(); };
});
</script>
</body>
</html>
