/*
 * Finds which departments a user's roles in a module grant, and returns them as a comma list, an
 * XML fragment or tables for the organization tree. Each method runs its own query through the
 * class's DBOperator. GetRoleDeptsByUserID builds a fresh Role for the user and module it is
 * given, so it ignores this instance's fields. It then marks in memory which department rows the
 * tree draws.
 */
namespace DalreBex.Roles.BLL
{
	using System;
	using System.Data;
	using DalreBex.IDAL;

	/// <summary>
	/// 用户在某模块中的角色。角色授予一个部门即授予其整个下级部门树。
	/// </summary>
	public class Role
	{
		private string userCode = "";
		private string module = "";
		private DBOperator dbOperator = DBOperatorFactory.GetDBOperator();

		public Role()
		{
		}

		public Role(string userCode, string module)
		{
			this.userCode = userCode;
			this.module = module;
		}

		/// <summary>
		/// 用户在该模块的角色所授部门的编号，以逗号分隔。
		/// </summary>
		public string GetRoleDepts()
		{
			// string_agg over no rows still yields one row holding NULL, whose DBNull ToString is
			// "", so a user with no grant gets an empty string.
			DataTable tb = dbOperator.ExecSQLReDataTable("select string_agg(distinct d.DeptID, ',') from RoleDepts d, RoleUsers u, Roles r where d.RoleID = u.RoleID and r.RoleID = u.RoleID and u.UserID = @p0 and r.Module = @p1", userCode, module);
			return tb.Rows.Count == 0 ? "" : tb.Rows[0][0].ToString();
		}

		/// <summary>
		/// 同 GetRoleDepts，格式为 &lt;root&gt;&lt;record&gt;&lt;Dept&gt;编号&lt;/Dept&gt;&lt;/record&gt;…&lt;/root&gt;。
		/// </summary>
		public string GetRoleDeptsXML()
		{
			string depts = GetRoleDepts();
			if (depts == "")
				return "";
			// For example, "2,4" becomes
			// <root><record><Dept>2</Dept></record><record><Dept>4</Dept></record></root>.
			return "<root><record><Dept>" + depts.Replace(",", "</Dept></record><record><Dept>") + "</Dept></record></root>";
		}

		/// <summary>
		/// 组织树所画的部门：所授部门及其下一级（haschild 为 "1"），所授部门的上级（"-1"，只为显示路径）。
		/// issubdept 为 "1" 表示还有本表未含的下级部门，展开时再取。
		/// </summary>
		public DataTable GetRoleDeptsByUserID(string user, string module)
		{
			// The commas on both ends make IndexOf match whole IDs only, so ",12," does not match
			// ID 1.
			string granted = "," + new Role(user, module).GetRoleDepts() + ",";
			DataTable tb = dbOperator.ExecSQLReDataTable("select DeptID, DeptName, DeptParentID, DeptSort, '' as haschild, '' as issubdept from Department where DeptDelFlag = 0");
			foreach (DataRow row in tb.Rows)
			{
				string parent = row["DeptParentID"].ToString();
				if (granted.IndexOf("," + row["DeptID"] + ",") != -1 || (parent != "" && granted.IndexOf("," + parent + ",") != -1))
					row["haschild"] = "1";
			}
			// From each row marked 1, this climbs the parents and marks unmarked ones -1. It stops
			// at the top or at a row already marked, whose own ancestors are handled from that
			// row.
			foreach (DataRow row in tb.Select("haschild = '1'"))
			{
				DataRow[] up = tb.Select("DeptID = '" + row["DeptParentID"] + "'");
				for (; up.Length > 0 && up[0]["haschild"].ToString() == ""; up = tb.Select("DeptID = '" + up[0]["DeptParentID"] + "'"))
					up[0]["haschild"] = "-1";
			}
			// issubdept is set before the unmarked rows are deleted, so it counts children that
			// will not appear in the returned table.
			foreach (DataRow row in tb.Rows)
				row["issubdept"] = tb.Select("DeptParentID = '" + row["DeptID"] + "' and haschild = ''").Length > 0 ? "1" : "0";
			foreach (DataRow row in tb.Select("haschild = ''"))
				row.Delete();
			tb.AcceptChanges();
			return tb;
		}

		/// <summary>
		/// 部门的有效下一级部门，按 DeptSort；haschild 为 "1" 表示其还有下级。
		/// </summary>
		public DataTable GetFirstSubDeptByDeptID(string deptID)
		{
			return dbOperator.ExecSQLReDataTable("select DeptID, DeptName, case when exists (select 1 from Department c where c.DeptParentID = d.DeptID and c.DeptDelFlag = 0) then '1' else '0' end as haschild from Department d where d.DeptParentID = @p0 and d.DeptDelFlag = 0 order by d.DeptSort", deptID);
		}

		/// <summary>
		/// 授予上级部门的角色都授予新部门。
		/// </summary>
		public void InsertNewDeptRole(string parentID, string deptID)
		{
			dbOperator.ExecSQLReInt("insert into RoleDepts (RoleID, DeptID) select distinct RoleID, @p1::varchar from RoleDepts where DeptID = @p0", parentID, deptID);
		}
	}
}
