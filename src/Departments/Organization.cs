/*
 * Looks up a department's DeptName by DeptID once, in the constructor; an unknown ID gives an
 * empty Name.
 */
namespace Organization
{
	using DalreBex.IDAL;

	/// <summary>
	/// 按编号取部门。
	/// </summary>
	public class Department
	{
		private string name;

		public Department(string deptID)
		{
			name = new DalreBex.Resume.BLL.Resume().GetObjIDOrName(deptID, "DeptName", "DeptID", "Department", "", DBOperatorFactory.GetDBOperator());
		}

		public string Name { get { return name; } }
	}
}
