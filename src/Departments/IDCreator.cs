/*
 * Hands out IDs by incrementing a table's IDCounter row and returning it in one statement; if the
 * table has no row, Rows[0] throws.
 */
namespace DalreBex.Departments
{
	using System.Data;
	using DalreBex.IDAL;

	/// <summary>
	/// 由编号计数表 IDCounter 生成各表的下一个编号。
	/// </summary>
	public class IDCreator
	{
		public static string CreateID(string table)
		{
			DataTable tb = DBOperatorFactory.GetDBOperator().ExecSQLReDataTable("update IDCounter set CurrentID = CurrentID + 1 where TableName = @p0 returning CurrentID", table);
			return tb.Rows[0][0].ToString();
		}
	}
}
