<%@ Page Language="C#" AutoEventWireup="false" Inherits="DalreBex.Web.Departments.DeptSort" %>
<html>
<head>
<meta charset="utf-8">
<title><%= Title %></title>
<script>
// Called when the order is saved: the opener's list and tree are drawn afresh.
function SortTree() {
	if (opener && opener.refresh)
		opener.refresh();
}
</script>
</head>
<body>
<form runat="server">
<asp:Label id="lbtfield" runat="server" /><input id="textfield" type="text" runat="server" />
<asp:Button id="btnSearch" runat="server" Text="搜索" CausesValidation="false" />
<table width="100%">
	<tr><th width="10%"></th><th><%= HeaderDept %></th><th width="40%"><%= HeaderOrder %></th></tr>
</table>
<asp:DataGrid id="dgDeptSortList" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn ItemStyle-Width="10%" />
		<asp:BoundColumn DataField="DeptID" ItemStyle-CssClass="hidden" />
		<asp:BoundColumn DataField="DeptName" />
		<asp:TemplateColumn ItemStyle-Width="40%">
			<ItemTemplate>
				<input id="txtSort" type="text" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "DeptSort") %>' />
				<asp:RequiredFieldValidator id="Requiredfieldvalidator2" runat="server" ControlToValidate="txtSort" Text="*" />
				<asp:RangeValidator id="RangeValidator1" runat="server" ControlToValidate="txtSort" Type="Integer" MinimumValue="0" MaximumValue="9999" Text="*" />
			</ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<style>.hidden { display: none }</style>
<asp:ValidationSummary id="ValidationSummary1" runat="server" />
<input id="btnYes" type="submit" runat="server" /> <input id="btnCancel" type="button" runat="server" onclick="window.close()" />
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
