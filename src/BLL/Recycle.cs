/*
 * Records deleted objects in the RecycleBin table. Each comma-separated ID gets one row holding
 * the module name, the operator and the database's current time.
 */
namespace DalreBex.Recycle
{
	using System;
	using DalreBex.IDAL;

	public enum ModuleType
	{
		Department
	}

	/// <summary>
	/// 回收站。
	/// </summary>
	public class Recycle
	{
		/// <summary>
		/// ids 中每个编号在回收站中记一行：模块、操作人与时间。
		/// </summary>
		public bool InsertRecycleUser(ModuleType module, string ids, string operatorCode)
		{
			DBOperator dbOperator = DBOperatorFactory.GetDBOperator();
			bool ok = true;
			foreach (string id in ids.Split(','))
			{
				dbOperator.ExecSQLReInt("insert into RecycleBin (Module, ObjID, Operator, DelTime) values (@p0, @p1, @p2, now())", module.ToString(), id, operatorCode);
				// Once any insert fails, ok stays false, but the remaining IDs are still inserted.
				ok = ok && !dbOperator.IsError;
			}
			return ok;
		}
	}
}
