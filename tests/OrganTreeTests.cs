/*
 * Checks OrganManage.aspx and XmlHttp.aspx: the tree beside the list frame, greyed ancestors for a
 * partial grant, and 403 for users lacking the menu or module role. It also checks the XML answer
 * listing sub-departments.
 */
using System.Net;
using Xunit;

namespace DalreBex.Web.Departments.Tests
{
	public class OrganTreeTests
	{
		[Fact]
		public void SigningInOpensTheTreeBesideTheList()
		{
			Site site = new Site("admin");
			Assert.Contains("<iframe name=\"DeptList\" src=\"DeptList.aspx?nodeid=\"", site.Html);
			Assert.Contains("<a href=\"DeptList.aspx?nodeid=1\" target=\"DeptList\" style=\"\">总公司</a>", site.Html);
			Site.Exec("update Department set DeptSort = 0 where DeptID = '4'");
			string html = site.Get("src/OrganManage.aspx?nodeid=3");
			// DeptSort 0 moves 技术部 ahead of 办公室 and 财务部.
			Assert.True(html.IndexOf(">技术部<") < html.IndexOf(">办公室<") && html.IndexOf(">办公室<") < html.IndexOf(">财务部<"));
			// nodeid 3 marks that node tvs and opens the list frame on it; type 0 marks 4, which
			// has a child.
			Assert.Contains("<div id=\"3\" type=\"1\" class=\"tvn tvs\">", html);
			Assert.Contains("<div id=\"4\" type=\"0\" class=\"tvn\">", html);
			Assert.Contains("src=\"DeptList.aspx?nodeid=3\"", html);
		}

		[Fact]
		public void AUserGrantedASubDepartmentSeesItsAncestorsGrey()
		{
			Site site = new Site("wang");
			Site.Exec(Site.Wang);
			string html = site.Get("src/OrganManage.aspx");
			// Ancestors of a grant appear grey, and ungranted siblings such as 办公室 are not drawn.
			Assert.Contains("style=\"color:Gray;\">总公司</a>", html);
			Assert.Contains("<a href=\"DeptList.aspx?nodeid=4\" target=\"DeptList\" style=\"\">技术部</a>", html);
			Assert.Contains(">开发组</a>", html);
			Assert.DoesNotContain("办公室", html);
		}

		[Fact]
		public void AUserWithoutTheMenuOrTheRoleIsRefused()
		{
			Site site = new Site(null);
			site.Get("src/OrganManage.aspx");
			// With no user, the page answers 403.
			Assert.Equal(HttpStatusCode.Forbidden, site.Status);
			Site.Exec("insert into RoleUsers values (1, 'zhang'); delete from RoleMenus");
			site.SignIn("zhang");
			// zhang has role 1 but no menus, so signing in lands on a 403.
			Assert.Equal(HttpStatusCode.Forbidden, site.Status);
			Site.Exec("insert into RoleMenus values (1, 'SysMenu'); update Roles set Module = 'IOA_System'");
			site.Get("src/OrganManage.aspx");
			// With the menu restored but the role moved to IOA_System, the module check still
			// refuses.
			Assert.Equal(HttpStatusCode.Forbidden, site.Status);
			Assert.DoesNotContain("总公司", site.Html);
		}

		[Fact]
		public void XmlHttpAnswersTheSubDepartments()
		{
			Site site = new Site("admin");
			// Raising 办公室's sort to 9 moves it last; only 技术部, which has 开发组, gets haschild 1.
			Site.Exec("update Department set DeptSort = 9 where DeptID = '2'");
			Assert.Equal("<root><record><deptid><![CDATA[3]]></deptid><deptname><![CDATA[财务部]]></deptname><haschild><![CDATA[0]]></haschild></record>"
				+ "<record><deptid><![CDATA[4]]></deptid><deptname><![CDATA[技术部]]></deptname><haschild><![CDATA[1]]></haschild></record>"
				+ "<record><deptid><![CDATA[2]]></deptid><deptname><![CDATA[办公室]]></deptname><haschild><![CDATA[0]]></haschild></record></root>",
				site.PostBody("src/XmlHttp.aspx", "<root><Flag>GetSubDeptsByID</Flag><deptid>1</deptid></root>"));
			// A department without children, or an unknown Flag, is answered with an empty body.
			Assert.Equal("", site.PostBody("src/XmlHttp.aspx", "<root><Flag>GetSubDeptsByID</Flag><deptid>5</deptid></root>"));
			Assert.Equal("", site.PostBody("src/XmlHttp.aspx", "<root><Flag>Other</Flag><deptid>1</deptid></root>"));
		}
	}
}
