namespace DalreBex.Resume.BLL
{
	using System;
	using System.Data;
	using System.Web.UI.WebControls;
	using DalreBex.IDAL;

	/// <summary>
	/// 通用取值。
	/// </summary>
	public class Resume
	{
		/// <summary>
		/// 取 table 中 keyField 等于 id 且满足 cond（以 " and " 开头）的第一行的 field，无记录时为空串。
		/// </summary>
		public string GetObjIDOrName(string id, string field, string keyField, string table, string cond, DBOperator dbOperator)
		{
			DataTable tb = dbOperator.ExecSQLReDataTable("select " + field + " from " + table + " where " + keyField + " = @p0 " + cond, id);
			return tb.Rows.Count == 0 ? "" : tb.Rows[0][0].ToString();
		}

		/// <summary>
		/// 选中下拉框中值为 value 的项。
		/// </summary>
		public static void FindValueInDDL(DropDownList ddl, string value)
		{
			ListItem item = ddl.Items.FindByValue(value);
			if (item != null)
			{
				ddl.ClearSelection();
				item.Selected = true;
			}
		}
	}
}
