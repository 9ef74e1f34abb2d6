/*
 * Hosts an OrganTree control whose nodes open DeptList.aspx in the DeptList frame. Page_Load first
 * calls the base KeyCtrl and RoleCtrl methods. On first load it then fills the control's settings:
 * hdNode from GetObjIDOrName for the department with an empty parent, the node to select from the
 * "nodeid" request value, and DeptSort as the sort column.
 */
namespace DalreBex.Web.Departments.OrganManage
{
	using System;
	using System.Globalization;
	using System.Web.UI;
	using DalreBex.Base;
	using DalreBex.Resume.BLL;
	using DalreBex.Roles.BLL;
	using DalreBex.IDAL;
	using DalreBex.Globalization;

	/// <summary>
	/// OrganManage 的摘要说明。
	/// </summary>
	public class OrganManage : DalreBex.Base.Page
	{
		DBOperator dbOperator = DBOperatorFactory.GetDBOperator();
		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		public string htc="";	
		DalreBex.Resume.BLL.Resume resume = new DalreBex.Resume.BLL.Resume();
		protected string strSelectedID;
		protected OrganTree OrganTree;
		private void Page_Load(object sender, System.EventArgs e)
		{
			base.KeyCtrl("SysMenu");
			base.RoleCtrl("IOA_Company");
			strSelectedID = Request.Params.Get("nodeid");
			CultureInfo culture = (CultureInfo)Session["culture"];
			htc= culture.Name+ ".css";
			
			// The page's Load runs before its child controls' Load, so these settings are in place
			// when OrganTree builds its tree. On postback they are not set, and the control does
			// not rebuild.
			if (! Page.IsPostBack) 
			{
				this.OrganTree.hdNode = resume.GetObjIDOrName("0","DeptName","0","Department","  and (deptparentid ='' or deptParentid = null)",dbOperator);
				this.OrganTree.cUrl = "DeptList.aspx";	
				this.OrganTree.Target = "DeptList";
				this.OrganTree.SelectNodeID = strSelectedID;
				this.OrganTree.SortNode = "DeptSort";
				InitText();
			}
		}
		protected string Title=string.Empty;
		private void InitText()
		{
			DalreBex.Globalization.Localization l=new DalreBex.Globalization.Localization("DalreBex.Web.Departments.Globalization.OrganManage.OrganManage",typeof(OrganManage));
			Title=l.GetString("Title");
		}
	}
}
