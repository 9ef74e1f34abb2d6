<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.DeptList" %>
<%@ Register TagPrefix="uwc" Namespace="UserWebControl.DataGrid" Assembly="DalreBex.Web.Departments" %>
<html>
<head>
<meta charset="utf-8">
<title><%= Title %></title>
<script>
var node = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["nodeid"]) %>';
function DGDeptList_ButtonClick(name) {
	if (name == '<%= strNew %>')
		showDept('', '0', node);
	else if (name == '<%= strSort %>')
		window.open('DeptSort.aspx?key=' + encodeURIComponent(node), 'DeptSort', 'width=520,height=480');
	else if (name == '<%= search %>')
		window.open('DeptLookUp.aspx', 'DeptLookUp', 'width=420,height=240');
	else if (name == '<%= strDel %>') {
		var ids = [], boxes = document.getElementsByName('DGDeptList_chk');
		for (var i = 0; i < boxes.length; i++)
			if (boxes[i].checked)
				ids.push(boxes[i].value);
		if (ids.length == 0)
			alert('<%= strselectedone %>');
		else if (confirm('<%= strConfirmDel %>')) {
			document.getElementById('btnDelID').value = ids.join(',');
			return true;
		}
	}
	return false;
}
function showDept(key, actionType, ouID) {
	window.open('DeptItem.aspx?actionType=' + actionType + '&key=' + encodeURIComponent(key) + '&ouID=' + encodeURIComponent(ouID), 'DeptItem', 'width=520,height=420');
}
// Draws the tree afresh after a delete; with the list bound again, after a dialog saves.
function DeleteIt(ids) {
	if (parent != window && parent.refreshTree)
		parent.refreshTree();
}
function refresh() {
	DeleteIt();
	__doPostBack('LBBind', '');
}
</script>
</head>
<body>
<form runat="server">
<asp:Label id="tdKeyWord" runat="server" /><input id="textfield" type="text" runat="server" />
<asp:Button id="btnSearch" runat="server" Text="搜索" />
<asp:ValidationSummary id="ValidationSummary1" runat="server" />
<uwc:ListPage id="DGDeptList" runat="server" />
<input id="btnDelID" type="hidden" runat="server" />
<input id="DeptPrincipalName" name="DeptPrincipalName" type="hidden" /><input id="UpperLeaderName" name="UpperLeaderName" type="hidden" />
<asp:LinkButton id="LBBind" runat="server" style="display:none" />
</form>
</body>
</html>
