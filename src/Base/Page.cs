/*
 * Guards pages by role. KeyCtrl and RoleCtrl each pass a query to Check, which ends the response
 * with 403 unless the session's UserCode yields at least one role row.
 */
namespace DalreBex.Base
{
	using System;
	using DalreBex.IDAL;

	/// <summary>
	/// 页面基类：菜单与模块的权限检查。无权限或未登录时返回 403 并结束响应。
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		/// <summary>
		/// 当前用户须有一个授予该菜单的角色。
		/// </summary>
		public void KeyCtrl(string menuKey)
		{
			Check("select u.RoleID from RoleUsers u, RoleMenus m where u.RoleID = m.RoleID and u.UserID = @p0 and m.MenuKey = @p1", menuKey);
		}

		/// <summary>
		/// 当前用户须有该模块的角色。
		/// </summary>
		public void RoleCtrl(string module)
		{
			Check("select u.RoleID from RoleUsers u, Roles r where u.RoleID = r.RoleID and u.UserID = @p0 and r.Module = @p1", module);
		}

		private void Check(string sql, string key)
		{
			// The null test comes first, so a signed-out session never reaches the query.
			if (Session["UserCode"] == null || DBOperatorFactory.GetDBOperator().ExecSQLReDataTable(sql, Session["UserCode"].ToString(), key).Rows.Count == 0)
			{
				Response.StatusCode = 403;
				Response.End();
			}
		}
	}
}
