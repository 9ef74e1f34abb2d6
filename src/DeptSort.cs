/*
 * Lists the direct child departments of the parent given by the "key" request value in a grid
 * ordered by DeptSort, and lets the user edit each sort number. Search narrows the list by a name
 * fragment; the condition is kept in ViewState and appended to the query. OK writes every row's
 * number to the department table and then runs CustomeTreeSort. A startup script then calls
 * SortTree and closes the window with returnValue 'OK'.
 */
namespace DalreBex.Web.Departments
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Microsoft.Web.UI.WebControls;
	using DalreBex.Globalization;
	using DalreBex.IDAL;
    using System.Globalization;
	using DalreBex.Base;

	/// <summary>
	///		DeptSort 的摘要说明。
	/// </summary>
	public class DeptSort : DalreBex.Base.Page
	{
		protected System.Web.UI.HtmlControls.HtmlInputButton btnYes;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.DataGrid dgDeptSortList;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
		protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.HtmlControls.HtmlInputText textfield;
		protected System.Web.UI.WebControls.Label lbtfield;	
		
		public string htc="";
		private string strPID;
		protected static string  isModify = "0";

		private DalreBex.Globalization.Localization gl=new DalreBex.Globalization.Localization("DalreBex.Web.Departments.Globalization.DeptSort.DeptSort",typeof(DeptSort));
		private DataSet dsDeptSort=new DataSet();
		protected string HeaderDept=string.Empty; 
		protected string HeaderOrder=string.Empty; 
		protected string Title=string.Empty;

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
			this.dgDeptSortList.ItemDataBound+=new DataGridItemEventHandler(dgDeptSortList_ItemDataBound);
			this.btnSearch.Click+=new EventHandler(btnSearch_Click);
			this.btnYes.ServerClick+=new EventHandler(btnYes_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private DalreBex.IDAL.DBOperator dalSql =DalreBex.IDAL.DBOperatorFactory.GetDBOperator();


		private void Page_Load(object sender, System.EventArgs e)
		{
			Response.Buffer = true; 
			Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1); 
			Response.Expires = 0; 
			Response.CacheControl = "no-cache";
            CultureInfo culture = (CultureInfo)Session["culture"];
            htc = culture.Name + ".css";
			// A missing key value makes Get return null, so this line throws.
			strPID=Request.Params.Get("key").ToString();
			// Labels are set on every request, postbacks included.
			InitForm();
			if(!IsPostBack)
			{
				//编辑状态
				this.ViewState["Cond"]="";
				GetDeptSortList(strPID,"");
			}
		}
		private void dgDeptSortList_ItemDataBound(object sender,DataGridItemEventArgs e)
		{
			dgDeptSortList.ShowHeader=false;
			// Header and footer items have ItemIndex -1; data rows get a 1-based number in the
			// first cell, so the third row shows 3.
			if(e.Item.ItemIndex!=-1)
			{
				int i=e.Item.ItemIndex+1;
				e.Item.Cells[0].Text = i.ToString();
			}
		}

		private void InitForm(){
			Title=gl.GetString("Title");
			lbtfield.Text=gl.GetString("field");
			btnYes.Value=gl.GetString("yes");
			btnCancel.Value=gl.GetString("cancel");

			ValidationSummary1.HeaderText=gl.GetString("err");
			HeaderDept = gl.GetString("headertext1");
			HeaderOrder = gl.GetString("headertext2");
		}

		private void GetDeptSortList(string strID,string _Cond)
		{
            string sqlCmd = "select DeptID, DeptName,DeptSort from vw_depts where deptParentID='{0}'";

			// Quotes in the ID are doubled so it stays inside the string literal; _Cond is either
			// empty or an "And ..." clause built by btnSearch_Click.
			sqlCmd = string.Format(sqlCmd,strID.Replace("'","''"));

			sqlCmd +=_Cond;
			dsDeptSort = dalSql.ExecSQLReDataSet(sqlCmd);
			if(dalSql.IsError) throw new Exception(dalSql.ErrorMessage);
			ViewState["dsDeptSort"]=dsDeptSort;
			DataView view=dsDeptSort.Tables[0].DefaultView; 
			// Ordering is applied in the view rather than the query, so the rows show in ascending
			// DeptSort.
			view.Sort="DeptSort";
			dgDeptSortList.DataSource=view; 
			dgDeptSortList.DataBind();
			// The validators sit inside each row, so their localized messages are set per item
			// after binding.
			foreach(DataGridItem aItem in dgDeptSortList.Items)
			{
				RequiredFieldValidator validator1=(RequiredFieldValidator)aItem.FindControl("Requiredfieldvalidator2");
				validator1.ErrorMessage=gl.GetString("Requiredfieldvalidator2");
				RangeValidator validator2=(RangeValidator)aItem.FindControl("RangeValidator1");
				validator2.ErrorMessage=gl.GetString("RangeValidator1");
			}

			if (dsDeptSort!=null)
				dsDeptSort.Dispose();
		}
		/// <summary>
		/// 将数据网格中的排序序号写入数据库
		/// </summary>
		private void UpdateSortToDB()
		{
			string strDeptID="";
			// Runs one UPDATE per grid row: the ID comes from the second cell and the number from
			// txtSort. Rows written before a failing row stay changed.
			foreach(DataGridItem aItem in dgDeptSortList.Items)
			{
				string strSql = "update department set deptsort={0} where deptid='{1}'";
				strDeptID= aItem.Cells[1].Text.Trim();
				HtmlInputText tTxt = (HtmlInputText)aItem.FindControl("txtSort");
				try
				{
					//排序为空设置为9999
					tTxt.Value = tTxt.Value.Trim().Length ==0 ? "9999" : tTxt.Value.Trim();
					strSql = string.Format(strSql,int.Parse(tTxt.Value),strDeptID.Replace("'","''"));
					dalSql.ExecSQLReInt(strSql);
					if(dalSql.IsError) throw new Exception(dalSql.ErrorMessage);
					isModify ="1";
				}
				
				catch(Exception ex)
				{
					throw ex;
				}
			}
		}
		private void btnYes_ServerClick(object sender, System.EventArgs e)
		{
			// The rows are saved before CustomeTreeSort runs, and the closing script is registered
			// last so it runs in the returned page.
			UpdateSortToDB();
			DalreBex.Departments.BLL.Department dept = new DalreBex.Departments.BLL.Department();
			dept.CustomeTreeSort();
			Page.RegisterStartupScript("windowReturn","<script language='javascript'>SortTree(); window.returnValue = 'OK';window.close();</script>");
		}
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string tmpCond="";
			// Empty search text clears the filter; "Sales" gives " And DeptName like'%Sales%' ",
			// with any quotes doubled.
			if(textfield.Value.Length >0)
				tmpCond +=string.Format(" And DeptName like'%{0}%' ",textfield.Value.Replace("'","''"));
			this.ViewState["Cond"]=tmpCond;
			GetDeptSortList(strPID,this.ViewState["Cond"].ToString());
		}
	}
}
