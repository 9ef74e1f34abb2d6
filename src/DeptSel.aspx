<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.DeptSel" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<html>
<head>
<meta charset="utf-8">
<title><%= title %></title>
<script>
// Keeps one ticked department, its ID and name.
function tree_oncheck(box) {
	var boxes = document.querySelectorAll('#tvDepts input');
	for (var i = 0; i < boxes.length; i++)
		if (boxes[i] != box)
			boxes[i].checked = false;
	document.getElementById('checkedvalue').value = box.checked ? box.value : '';
	document.getElementById('checkedtext').value = box.checked ? box.nextSibling.textContent : '';
}
// Hands the ticked department to DeptItem and closes.
function CheckInput() {
	if (document.getElementById('checkedvalue').value == '') {
		alert('<%= sele %>');
		return false;
	}
	opener.document.getElementById('deptid').value = document.getElementById('checkedvalue').value;
	opener.document.getElementById('ddlParentList').value = document.getElementById('checkedtext').value;
	window.close();
	return false;
}
function showAll(open) {
	var lists = document.querySelectorAll('#tvDepts .tvc');
	for (var i = 0; i < lists.length; i++)
		if (lists[i].firstChild) {
			lists[i].style.display = open ? '' : 'none';
			lists[i].parentNode.firstChild.innerHTML = open ? '-' : '+';
		}
}
</script>
</head>
<body>
<form runat="server">
<a href="#" onclick="showAll(true); return false"><%= expandAllNode %></a> <a href="#" onclick="showAll(false); return false"><%= closeAllNode %></a>
<ie:TreeView id="tvDepts" runat="server" />
<input id="checkedvalue" type="hidden" runat="server" /><input id="checkedtext" type="hidden" runat="server" />
<asp:Button id="btnOK" runat="server" /> <asp:Button id="btnClose" runat="server" />
</form>
</body>
</html>
