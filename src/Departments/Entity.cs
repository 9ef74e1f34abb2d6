/*
 * Holds a plain department record for Department.InsertDept, which stores SequenceID as DeptSort
 * and Remark as DeptDesc.
 */
namespace DalreBex.Departments.Entity
{
	/// <summary>
	/// 部门实体。
	/// </summary>
	public class Department
	{
		public string DeptId { get; set; }
		public string DeptName { get; set; }
		public string Remark { get; set; }
		public string ParentID { get; set; }
		public string DeptPrincipal { get; set; }
		public string UpperLeader { get; set; }
		public int SequenceID { get; set; }
	}
}
