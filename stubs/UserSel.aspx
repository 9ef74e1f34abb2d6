<%-- User picker stand-in: the larger program's user picker fills DeptItem's principal and leader
     fields; this lists the users not deleted and hands the chosen one's ID and name back to the
     fields named by ?id= and ?name= in the window that opened it. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<html>
<head><meta charset="utf-8"><title>选择人员</title></head>
<body>
<% foreach (DataRow row in DalreBex.IDAL.DBOperatorFactory.GetDBOperator().ExecSQLReDataTable("select UserID, UserName from UsersInfo where DeleteFlag != 1 order by UserID").Rows) { %>
	<a href="#" data-id="<%= HttpUtility.HtmlAttributeEncode(row["UserID"].ToString()) %>" onclick="return pick(this)"><%= HttpUtility.HtmlEncode(row["UserName"].ToString()) %></a><br>
<% } %>
<script>
function pick(a) {
	opener.document.getElementById('<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["id"]) %>').value = a.getAttribute('data-id');
	opener.document.getElementById('<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["name"]) %>').value = a.textContent;
	window.close();
	return false;
}
</script>
</body>
</html>
