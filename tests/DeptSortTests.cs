/*
 * Checks DeptSort.aspx: parent 1's children listed by DeptSort with hidden IDs, search filtering,
 * and saving new orders that reorder both the tree and the list.
 */
using Xunit;

namespace DalreBex.Web.Departments.Tests
{
	public class DeptSortTests
	{
		[Fact]
		public void SortingSavesTheOrderAndRecomputesTheTree()
		{
			Site site = new Site("admin");
			const string Sort = "src/DeptSort.aspx?key=1";
			site.Get(Sort);
			Assert.Matches("(?s)>1</td><td class=\"hidden\">2</td><td>办公室</td>.*>2</td><td class=\"hidden\">3</td><td>财务部</td>.*>3</td><td class=\"hidden\">4</td><td>技术部</td>", site.Html);
			site.Post(Sort, "textfield", "财", "btnSearch", "搜索");
			Assert.Contains(">财务部<", site.Html);
			Assert.DoesNotContain(">办公室<", site.Html);
			site.Get(Sort);
			// Rows ctl01 to ctl03 are 2, 3 and 4, and the empty box saves 9999, as 4:9999 shows.
			site.Post(Sort, "dgDeptSortList$ctl01$txtSort", "3", "dgDeptSortList$ctl02$txtSort", "2", "dgDeptSortList$ctl03$txtSort", "", "btnYes", "确定");
			Assert.Contains("SortTree(); window.returnValue = 'OK';window.close();", site.Html);
			Assert.Equal("2:3,3:2,4:9999", Site.Scalar("select string_agg(DeptID || ':' || DeptSort, ',' order by DeptID) from Department where DeptParentID = '1'"));
			// The new sorts put 3 before 2 in preorder.
			Assert.Equal("1,3,2,4,5", Site.Scalar("select string_agg(DeptID, ',' order by SortID) from Department"));
			foreach (string page in new[] { "src/OrganManage.aspx", "src/DeptList.aspx?nodeid=1" })
			{
				site.Get(page);
				// Both the tree page and the list must show 财务部 before 办公室.
				Assert.True(site.Html.IndexOf(">财务部<") < site.Html.IndexOf(">办公室<"), page);
			}
		}
	}
}
