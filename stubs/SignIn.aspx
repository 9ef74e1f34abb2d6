<%-- Sign-in stand-in: the larger program's sign-in sets the session values every page reads
     (UserCode and a zh-CN culture); this page does just that for ?user=CODE. --%>
<%@ Page Language="C#" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		Session["UserCode"] = Request.QueryString["user"];
		Session["culture"] = new System.Globalization.CultureInfo("zh-CN");
		Response.Redirect("../src/OrganManage.aspx");
	}
</script>
