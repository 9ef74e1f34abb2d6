<%@ Control Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.OrganTree" %>
<%@ Register TagPrefix="ie" Namespace="Microsoft.Web.UI.WebControls" Assembly="Microsoft.Web.UI.WebControls" %>
<ie:TreeView id="OuTree" runat="server" onexpand="loadSubDepts(this)" />
<script>
// A closed node of Type "0" loads its sub-departments from XmlHttp.aspx when opened.
function loadSubDepts(node) {
	if (node.getAttribute('type') != '0')
		return;
	node.setAttribute('type', '1');
	var x = new XMLHttpRequest();
	x.open('POST', 'XmlHttp.aspx', false);
	x.send('<root><Flag>GetSubDeptsByID</Flag><deptid>' + node.id + '</deptid></root>');
	node.lastChild.innerHTML = '';
	var records = new DOMParser().parseFromString(x.responseText || '<root/>', 'text/xml').getElementsByTagName('record');
	for (var i = 0; i < records.length; i++) {
		var id = records[i].getElementsByTagName('deptid')[0].textContent;
		TreeView_Add(node, id, records[i].getElementsByTagName('deptname')[0].textContent,
			'<%= cUrl %>?nodeid=' + encodeURIComponent(id) + '<%= param %>', '<%= Target %>',
			records[i].getElementsByTagName('haschild')[0].textContent == '1' ? '0' : '1');
	}
}
</script>
