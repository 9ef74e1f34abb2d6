/*
 * Checks DeptList.aspx: the sub-departments listed for a nodeid, paging through the grid's page
 * argument, search, the deletion rules, and refreshing through LBBind.
 */
using Xunit;

namespace DalreBex.Web.Departments.Tests
{
	public class DeptListTests
	{
		private const string List = "src/DeptList.aspx?nodeid=1";

		[Fact]
		public void TheListShowsThePermittedSubDepartments()
		{
			string html = new Site("admin").Get(List);
			// Row 2's check box is disabled and row 4's is not; each name cell carries a showDept
			// link.
			Assert.Contains("<tr><td><input type=\"checkbox\" name=\"DGDeptList_chk\" value=\"2\" disabled></td><td><a href=# onclick=\"showDept('2','1','1');return false;\">办公室</a></td><td>1</td><td>张三</td><td>管理员</td><td>行政事务</td></tr>", html);
			Assert.Contains("<input type=\"checkbox\" name=\"DGDeptList_chk\" value=\"4\"></td><td><a href=# onclick=\"showDept('4','1','1');return false;\">技术部</a></td><td>3</td><td>李四</td><td>张三</td><td>研发</td>", html);
			Assert.Contains("共 3 条", html);
			// Only direct children of 1 are listed, so 5, which sits under 4, is absent.
			Assert.DoesNotContain("开发组", html);
		}

		[Fact]
		public void ThePagerShowsTheSecondPage()
		{
			Site site = new Site("admin");
			// Adding 45 children of 3 makes two pages at 40 per page.
			Site.Exec("insert into Department (DeptID, DeptName, DeptParentID, DeptSort) select 'p' || i, '分部' || i, '3', i from generate_series(1, 45) i");
			site.Get("src/DeptList.aspx?nodeid=3");
			Assert.Contains("共 45 条，第 1/2 页", site.Html);
			// Page 1 holds sorts 1 to 40, and posting page:2 shows 41 to 45.
			Assert.Contains(">分部40<", site.Html);
			site.Post("src/DeptList.aspx?nodeid=3", "__EVENTTARGET", "DGDeptList", "__EVENTARGUMENT", "page:2");
			Assert.Contains("共 45 条，第 2/2 页", site.Html);
			Assert.Contains(">分部41<", site.Html);
			Assert.DoesNotContain(">分部40<", site.Html);
		}

		[Fact]
		public void SearchAndLookUpFilterTheWholeTree()
		{
			Site site = new Site("admin");
			site.Get("src/DeptList.aspx?nodeid=2");
			// Searching from node 2 still finds 开发组 under 4, because the search spans the whole
			// granted tree.
			site.Post("src/DeptList.aspx?nodeid=2", "textfield", "组", "btnSearch", "搜索");
			Assert.Contains(">开发组<", site.Html);
			Assert.Contains("共 1 条", site.Html);
			Assert.Contains("部门名称：", site.Get("src/DeptLookUp.aspx"));
			site.Get(List);
			// The 查询 argument runs the same search through the grid's button path.
			site.Post(List, "textfield", "组", "__EVENTTARGET", "DGDeptList", "__EVENTARGUMENT", "查询");
			Assert.Contains(">开发组<", site.Html);
			Assert.Contains("共 1 条", site.Html);
			// Searching on the principal name 李 finds 技术部, whose principal shows as 李四.
			site.Post(List, "textfield", "", "DeptPrincipalName", "李", "__EVENTTARGET", "DGDeptList", "__EVENTARGUMENT", "查询");
			Assert.Contains(">技术部<", site.Html);
			Assert.Contains("共 1 条", site.Html);
		}

		[Fact]
		public void DeletingRefusesUsedDepartmentsAndBinsTheOthers()
		{
			Site site = new Site("admin");
			// Deleting 2, 4 or 1 is refused each time, and no DeptDelFlag is set.
			foreach (string id in new[] { "2", "4", "1" })
			{
				site.Get(List);
				site.Post(List, "btnDelID", id, "__EVENTTARGET", "DGDeptList", "__EVENTARGUMENT", "删除");
				Assert.Contains("alert('该部门中存在人员或子部门，或为顶级部门，不能被删除！')", site.Html);
			}
			Assert.Equal("0", Site.Scalar("select sum(DeptDelFlag) from Department"));
			site.Get(List);
			site.Post(List, "btnDelID", "3", "__EVENTTARGET", "DGDeptList", "__EVENTARGUMENT", "删除");
			Assert.Contains("DeleteIt('3')", site.Html);
			Assert.DoesNotContain(">财务部<", site.Html);
			Assert.Equal("1", Site.Scalar("select DeptDelFlag from Department where DeptID = '3'"));
			// Of 5 and 2, only 5 is deleted. The recycle bin then holds 3 and 5 under module
			// Department with operator admin.
			site.Post(List, "btnDelID", "5,2", "__EVENTTARGET", "DGDeptList", "__EVENTARGUMENT", "删除");
			Assert.Contains("DeleteIt('5')", site.Html);
			Assert.Equal("Department 3 admin,Department 5 admin", Site.Scalar("select Module || ' ' || ObjID || ' ' || Operator from RecycleBin where DelTime > now() - interval '1 minute' order by ObjID"));
		}

		[Fact]
		public void LBBindShowsWhatADialogSaved()
		{
			Site site = new Site("admin");
			site.Get(List);
			Site.Exec("insert into Department (DeptID, DeptName, DeptParentID) values ('9', '市场部', '1')");
			// Posting LBBind rebinds the list, picking up a row added outside the page.
			site.Post(List, "__EVENTTARGET", "LBBind");
			Assert.Contains(">市场部<", site.Html);
		}
	}
}
