/*
 * Handles departments in the Department table: paged listing limited to granted subtrees, insert,
 * update, soft delete and recomputing the tree order. GetAllDepartment turns either an XML list or
 * a user's IOA_Company grant into an array of department IDs. GetDepartmentPage expands each ID
 * into its subtree through fn_SortSub, then filters and pages. InsertDept and UpdateDept call
 * CustomeTreeSort after a successful write, so SortID and SortLevel follow the change.
 */
namespace DalreBex.Departments.BLL
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Xml;
	using DalreBex.IDAL;
	using DalreBex.Roles.BLL;

	/// <summary>
	/// 部门业务。
	/// </summary>
	public class Department
	{
		private DBOperator dbOperator = DBOperatorFactory.GetDBOperator();

		/// <summary>
		/// 分页取部门：Tables[0] 为记录总数，Tables[1] 为第 pageNo 页（每页 40 条，按 DeptSort）。
		/// strCond 为以 " and " 开头的条件；ouID 不为空时只取其下一级部门；只取 deptsXml 所列部门及其下级部门。
		/// </summary>
		public DataSet GetAllDepartment(string view, string strCond, string ouID, int pageNo, string userID, string deptsXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(deptsXml);
			ArrayList depts = new ArrayList();
			// A Dept element at any depth counts, so the output of Role.GetRoleDeptsXML can be
			// passed straight in.
			foreach (XmlNode node in doc.SelectNodes("//Dept"))
				depts.Add(node.InnerText);
			return GetDepartmentPage(view, strCond, ouID, pageNo, (string[])depts.ToArray(typeof(string)));
		}

		/// <summary>
		/// 同上，部门范围为用户在 IOA_Company 中的角色所授部门。
		/// </summary>
		public DataSet GetAllDepartment(string view, string strCond, string ouID, int pageNo, string userID)
		{
			// An empty grant splits into an array holding one empty ID.
			return GetDepartmentPage(view, strCond, ouID, pageNo, new Role(userID, "IOA_Company").GetRoleDepts().Split(','));
		}

		private DataSet GetDepartmentPage(string view, string strCond, string ouID, int pageNo, string[] depts)
		{
			// view and strCond are concatenated into the SQL text; only the department array, ouID
			// and the offset are parameters.
			string strWhere = " from " + view + " where DeptID in (select s.DeptID from unnest(@p0) g, fn_SortSub('Dept', g) s)"
				+ (ouID == "" ? "" : " and DeptParentID = @p1") + strCond;
			// Both statements share one where clause, so the count in Tables[0] matches the rows
			// paged in Tables[1]. Page 2 gives offset 40.
			return dbOperator.ExecSQLReDataSet("select count(*)::int" + strWhere + "; select *" + strWhere + " order by DeptSort, DeptID limit 40 offset @p2", depts, ouID, (pageNo - 1) * 40);
		}

		/// <summary>
		/// 新增部门，成功时返回 true。
		/// </summary>
		public bool InsertDept(DalreBex.Departments.Entity.Department dept)
		{
			dbOperator.ExecSQLReInt("insert into Department (DeptID, DeptName, DeptParentID, DeptSort, DeptDesc, DeptPrincipal, UpperLeader, DeptDelFlag) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 0)",
				dept.DeptId, dept.DeptName, dept.ParentID, dept.SequenceID, dept.Remark, dept.DeptPrincipal, dept.UpperLeader);
			if (dbOperator.IsError)
				return false;
			CustomeTreeSort();
			return true;
		}

		public bool UpdateDept(string deptID, string deptName, string remark, int sort, int delFlag, string parentID, string principal, string leader)
		{
			dbOperator.ExecSQLReInt("update Department set DeptName = @p1, DeptDesc = @p2, DeptSort = @p3, DeptDelFlag = @p4, DeptParentID = @p5, DeptPrincipal = @p6, UpperLeader = @p7 where DeptID = @p0",
				deptID, deptName, remark, sort, delFlag, parentID, principal, leader);
			if (dbOperator.IsError)
				return false;
			CustomeTreeSort();
			return true;
		}

		/// <summary>
		/// 删除部门：置 DeptDelFlag 为 1。
		/// </summary>
		public void DeleteDept(string deptID)
		{
			dbOperator.ExecSQLReInt("update Department set DeptDelFlag = 1 where DeptID = @p0", deptID);
		}

		/// <summary>
		/// 重算有效部门树的 SortID（按 DeptSort 的先序位置）与 SortLevel（根为 1）。
		/// </summary>
		public void CustomeTreeSort()
		{
			// Siblings are numbered by DeptSort, then DeptID, and each node's path is the array of
			// those numbers from its root. Ordering by path gives preorder, so {1,2} sorts before
			// {2}. Roots are rows whose DeptParentID is '', and deleted rows keep their old
			// SortID.
			dbOperator.ExecSQLReInt("with recursive r as (select DeptID, DeptParentID, row_number() over (partition by DeptParentID order by DeptSort, DeptID) as n from Department where DeptDelFlag = 0), "
				+ "t as (select DeptID, 1 as lvl, array[n] as path from r where DeptParentID = '' union all select r.DeptID, t.lvl + 1, t.path || r.n from r, t where r.DeptParentID = t.DeptID) "
				+ "update Department set SortID = s.n, SortLevel = s.lvl from (select DeptID, lvl, row_number() over (order by path) as n from t) s where Department.DeptID = s.DeptID");
		}

		/// <summary>
		/// 有人员（用户未删除）的部门编号，以逗号分隔。
		/// </summary>
		public static string GetUsedDept()
		{
			DataTable tb = DBOperatorFactory.GetDBOperator().ExecSQLReDataTable("select string_agg(distinct r.DeptID, ',') from RelationshipUsers r, UsersInfo u where r.UserID = u.UserID and u.DeleteFlag != 1");
			return tb.Rows.Count == 0 ? "" : tb.Rows[0][0].ToString();
		}
	}
}
