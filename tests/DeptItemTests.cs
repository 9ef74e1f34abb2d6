/*
 * Exercises the add and modify dialog DeptItem.aspx and the department picker DeptSel.aspx,
 * checking both the script each returns and the stored rows.
 */
using Xunit;

namespace DalreBex.Web.Departments.Tests
{
	public class DeptItemTests
	{
		private const string Add = "src/DeptItem.aspx?actionType=0&key=&ouID=1";

		[Fact]
		public void AddingSavesTheDepartmentItsRolesAndTheTreeOrder()
		{
			Site site = new Site("admin");
			site.Get(Add);
			site.Post(Add, "txtDeptName", "市场部", "deptid", "1", "ddlParentList", "总公司", "btnYes", "确定");
			Assert.Contains("DealTree('1','6','市场部');window.returnValue = 'AddOK'; window.close();", site.Html);
			// No order given saves DeptSort 9999. New department 6 under 1 lands at SortLevel 2,
			// last in preorder with SortID 6.
			Assert.Equal("市场部 1 9999 6 2", Site.Scalar("select DeptName || ' ' || DeptParentID || ' ' || DeptSort || ' ' || SortID || ' ' || SortLevel from Department where DeptID = '6'"));
			// Role 1, granted on parent 1, is copied to the new department.
			Assert.Equal("1", Site.Scalar("select RoleID from RoleDepts where DeptID = '6'"));
			site.Get(Add);
			// Unlike btnYes, btnApply keeps the dialog open, so the form with its name field is
			// shown again.
			site.Post(Add, "txtDeptName", "研究组", "deptid", "4", "ddlParentList", "技术部", "txtDeptOrder", "0", "deptPrincipalid", "li", "btnApply", "应用");
			Assert.Contains("DealTree('4','7','研究组')</script>", site.Html);
			Assert.Contains("<input type=\"text\" maxlength=\"100\" name=\"txtDeptName\"", site.Html);
			// DeptSort 0 puts 7 first among 4's children, ahead of 5, so preorder becomes
			// 1,2,3,4,7,5,6.
			Assert.Equal("1,2,3,4,7,5,6", Site.Scalar("select string_agg(DeptID, ',' order by SortID) from Department"));
			Assert.Equal("li", Site.Scalar("select DeptPrincipal from Department where DeptID = '7'"));
		}

		[Fact]
		public void AddingRefusesATakenNameAndAFourteenthLevel()
		{
			Site site = new Site("admin");
			site.Get(Add);
			site.Post(Add, "txtDeptName", "财务部", "deptid", "1", "btnYes", "确定");
			Assert.Contains("window.alert('同一上级部门下已有该名称的部门！')", site.Html);
			// Raising 5 to level 13 would make a child of it the fourteenth level, which the page
			// refuses.
			Site.Exec("update Department set SortLevel = 13 where DeptID = '5'");
			site.Get(Add);
			site.Post(Add, "txtDeptName", "新组", "deptid", "5", "btnYes", "确定");
			Assert.Contains("alert('部门层级不能超过十三层！')", site.Html);
			// Both refused adds leave the five seeded departments unchanged.
			Assert.Equal("5", Site.Scalar("select count(*) from Department"));
		}

		[Fact]
		public void ModifyingShowsAndSavesTheDepartment()
		{
			Site site = new Site("admin");
			const string Modify = "src/DeptItem.aspx?actionType=1&key=4&ouID=1";
			site.Get(Modify);
			foreach (string shown in new[] { "value=\"技术部\"", "value=\"总公司\"", "value=\"李四\"", "value=\"zhang\"", "value=\"3\"", "研发</textarea>" })
				Assert.Contains(shown, site.Html);
			site.Post(Modify, "txtDeptName", "研发'中心", "deptid", "2", "txtDeptOrder", "5", "txtRemark", "新描述", "upperLeaderid", "admin", "btnYes", "确定");
			Assert.Contains("ModifyTree('4','研发\\u0027中心');", site.Html);
			Assert.Equal("研发'中心 2 5 新描述 li admin 3", Site.Scalar("select DeptName || ' ' || DeptParentID || ' ' || DeptSort || ' ' || DeptDesc || ' ' || DeptPrincipal || ' ' || UpperLeader || ' ' || SortLevel from Department where DeptID = '4'"));
			// Moving 4 from under 1 to under 2 pushes its child 5 from level 3 to level 4.
			Assert.Equal("4", Site.Scalar("select SortLevel from Department where DeptID = '5'"));
			site.Get("src/DeptItem.aspx?actionType=1&key=1&ouID=");
			site.Post("src/DeptItem.aspx?actionType=1&key=1&ouID=", "txtDeptName", "集团", "deptid", "2", "btnYes", "确定");
			// Top department 1 keeps an empty parent even though deptid 2 was posted.
			Assert.Equal("集团:", Site.Scalar("select DeptName || ':' || DeptParentID from Department where DeptID = '1'"));
		}

		[Fact]
		public void DeptSelOffersThePermittedDepartmentsOutsideTheEditedOne()
		{
			Site site = new Site("admin");
			site.Get("src/DeptSel.aspx?DeptID=4");
			// While 4 is being edited, 3 stays selectable, but 4 and its child 5 are shown
			// disabled.
			Assert.Contains("<input type=\"checkbox\" value=\"3\" onclick=\"tree_oncheck(this)\"><a style=\"\">财务部</a>", site.Html);
			Assert.Contains("<input type='checkbox' disabled>技术部", site.Html);
			Assert.Contains("<input type='checkbox' disabled>开发组", site.Html);
			Site.Exec(Site.Wang);
			site.SignIn("wang");
			site.Get("src/DeptSel.aspx?DeptID=");
			// After Site.Wang, signed in as wang, the ungranted ancestors show disabled='true' and
			// granted 5 stays selectable.
			Assert.Contains("<input type='checkbox' disabled='true'>总公司", site.Html);
			Assert.Contains("<input type='checkbox' disabled='true'>财务部", site.Html);
			Assert.Contains("<input type=\"checkbox\" value=\"5\" onclick=\"tree_oncheck(this)\"><a style=\"\">开发组</a>", site.Html);
		}
	}
}
