/*
 * Shows the departments under a tree node in a paged grid, with localized buttons for new, delete,
 * sort and search. First load stores in ViewState the node ID, the user's permitted departments as
 * XML, an empty filter and the DeptSort order. Every later render goes through InitGrid with those
 * saved values. InitGrid turns the page of rows from GetAllDepartment into the XML the grid
 * control consumes. Grid buttons are told apart by their localized captions. deleteBatch removes
 * the selected departments one at a time and stops at the first one that still has people or
 * children or is top-level.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Roles=DalreBex.Roles.BLL;
using DalreBex.Departments.BLL;
using DalreBex.Base;
using DalreBex.IDAL;
using DalreBex.Globalization;
using UserWebControl.DataGrid;
using Resume = DalreBex.Resume.BLL.Resume;
using System.Text;
using DalreBex.Recycle;
namespace DalreBex.Web.Departments
{
	/// <summary>
	///DeptList 的摘要说明。
	/// </summary>
	public class DeptList : Page
	{
		#region 属性
		protected string Title = string.Empty;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.LinkButton lbtStat;
		protected System.Web.UI.HtmlControls.HtmlInputText textfield;
		protected System.Web.UI.WebControls.Label tdKeyWord;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected string strRoleValidate;
		protected string strselectedone;
		protected string strConfirmDel;
		protected string strTreeSort="";
		
		private string strHeader4="";
		private string strHeader5="";
		private string strHeader6="";
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSort;
        protected UserWebControl.DataGrid.ListPage DGDeptList;
        private string strSumPage;
        private string strPageDi;
        private string strContainChild;
        private string strDelSucceed;
        /// <summary>
        /// Page number used when a new search starts.
        /// </summary>
        private int firstPageNo = 1;
        /// <summary>
        /// Hidden field whose posted value is the comma-separated list of IDs that deleteBatch
        /// removes.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden btnDelID;
        protected System.Web.UI.WebControls.LinkButton LBBind;
        protected string strNew="";
        protected string strDel="";
        protected string strSort="";
        protected string search="";
		private DalreBex.IDAL.DBOperator dbOperator =DalreBex.IDAL.DBOperatorFactory.GetDBOperator();
		private DalreBex.Resume.BLL.Resume resume=new DalreBex.Resume.BLL.Resume();
		public string htc="";
		#endregion
		private void Page_Load(object sender, System.EventArgs e)
		{
			System.Globalization.CultureInfo culture=(System.Globalization.CultureInfo) this.Session["culture"];
			htc=culture.Name+".css";	
			// InitForm runs on every request, before the first-load block, because strDel and
			// search must be filled before DGDeptList_ButtonClick compares captions against them.
			InitForm();
			if(!IsPostBack)			
			{
				string strUser= this.Session["UserCode"].ToString();

				string strOUID = Request.Params.Get("nodeid").ToString();
				ViewState.Add("strOUID",strOUID);

				DalreBex.Roles.BLL.Role role= new DalreBex.Roles.BLL.Role(strUser,"IOA_Company");
				string strDepts=role.GetRoleDeptsXML();
				// A user with no department rights gets a placeholder list holding the single ID 0
				// rather than an empty or null value.
				if (strDepts == "" || strDepts == null ) strDepts ="<root><record><Dept>0</Dept></record></root>"; 
				ViewState.Add("DeptList",strDepts);

				btnSearch.CausesValidation = false;
				this.ViewState["CurUserID"]=strUser;


				this.ViewState.Add("Cond","");
				this.ViewState.Add("Order","DeptSort");
				// InitGrid reads CurUserID, DeptList and strOUID from ViewState, so those entries
				// must exist before this call.
				this.InitGrid("","", 1);
                DGDeptList.PageNo = 1;
				// Each caption is both the button label and the name handed back in ButtonClick,
				// so it must equal the string InitForm sets.
				DGDeptList.Buttons.Add("../images/ico_28.gif",strNew);
				DGDeptList.Buttons.Add("../images/ico_26.gif",strDel);
				DGDeptList.Buttons.Add("../images/ico_36.gif",strSort);
                DGDeptList.Buttons.Add("../images/ico_18.gif", search);

			}

		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.DGDeptList.ButtonClick += new UserWebControl.DataGrid.DataGrid.ButtonEventHandler(this.DGDeptList_ButtonClick);
            this.DGDeptList.PageChange += new DataGridPage.EventHandler(this.DGDeptList_PageChange);
            this.LBBind.Click += new System.EventHandler(this.LBBind_Click);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void InitForm()
		{
			Localization lang = new Localization("DalreBex.Web.Departments.Globalization.DeptList.DeptList", typeof(DalreBex.Web.Departments.DeptList));
						
			Title =lang.GetString("Title");
            strNew = lang.GetString("new");
            strDel = lang.GetString("del");
            strSort = lang.GetString("taxis");
			
			tdKeyWord.Text =lang.GetString("keywords");
			strselectedone=lang.GetString("selectedone");
			strConfirmDel =lang.GetString("confirmdel");

			strTreeSort=lang.GetString("treesort");
			strHeader4=lang.GetString("header4");
			strHeader5=lang.GetString("header5");
			strHeader6=lang.GetString("header6");

			ValidationSummary1.HeaderText=lang.GetString("ValidationSummary1");
			strRoleValidate=lang.GetString("roleValidate");
			strSumPage=lang.GetString("sum");
			strPageDi=lang.GetString("pagedi");
			strContainChild=lang.GetString("containchild");
			strDelSucceed=lang.GetString("delsucceed");
            search = lang.GetString("search"); 
		}
		/// <summary>
		/// 初始化列表
		/// </summary>
        private void InitGrid(string _strCond, string _strOrder, int pageNo)
		{	
			// Table 0 of the result holds the total count in its first cell, and table 1 holds the
			// rows of the requested page. Each row becomes one record element whose children carry
			// ColumnName and Width attributes for their column, with DeptID first.
			string strUserID = this.ViewState["CurUserID"].ToString();
			Department dept = new Department();
			string strDepts=this.ViewState["DeptList"].ToString();
			string strOUID = this.ViewState["strOUID"].ToString();

			//需要翻页,先取页的记录数和记录总数
            DataSet ds = dept.GetAllDepartment("vw_Depts", _strCond, strOUID, pageNo, strUserID, strDepts);
			
			StringBuilder stb=new StringBuilder();
			string strXML="<root>{0}</root>";

			if (ds != null && ds.Tables.Count >1)
			{
				if(ds.Tables[1].Rows.Count >0)
				{
                    
					foreach(DataRow dr in ds.Tables[1].Rows)
					{
                        // Placeholders: {0} ID, {1} name, {2} sort, {3} description, {4} parent
                        // ID, {5} to {7} localized headers, {8} principal name and {9} leader
                        // name. The name is wrapped in CDATA as a link that calls showDept with
                        // the ID, "1" and the parent ID.
                        string strInter =
                            "<record><DeptID>{0}</DeptID><DeptName ColumnName='{5}' Width='0.55'><![CDATA[<a href=# onclick=\"showDept('{0}','1','{4}');return false;\">{1}</a>]]></DeptName><DeptSort ColumnName='{6}' Width='0.10'><![CDATA[{2}]]></DeptSort><DeptPrincipal ColumnName='部门负责人' Width='0.12'><![CDATA[{8}]]></DeptPrincipal><UpperLeader ColumnName='分管领导' Width='0.10'><![CDATA[{9}]]></UpperLeader><DeptDesc ColumnName='{7}' Width='0.30'><![CDATA[{3}]]></DeptDesc></record>";
                        strInter = string.Format(strInter, dr["DeptID"].ToString(),
                        dr["DeptName"].ToString(),
                        dr["DeptSort"].ToString(),
                        dr["DeptDesc"].ToString(),dr["DeptParentID"].ToString(),strHeader4,strHeader5,strHeader6,dr["DeptPrincipalName"],dr["UpperLeaderName"]);
						stb.Append(strInter);
					}
					strXML = string.Format(strXML,stb.ToString());
                    DGDeptList.RecordCount = (int)ds.Tables[0].Rows[0][0];
				}
				else
				{
                    // With no rows, a single empty record is still emitted so the grid can draw
                    // its column headers, and RecordCount is set to 0.
                    string strInter2 =
                        "<record><DeptID></DeptID><DeptName ColumnName='{0}' Width='0.35'></DeptName><DeptSort ColumnName='{1}' Width='0.10'></DeptSort><DeptPrincipal ColumnName='部门负责人' Width='0.12'></DeptPrincipal><UpperLeader ColumnName='分管领导' Width='0.10'></UpperLeader><DeptDesc ColumnName='{2}' Width='0.30'></DeptDesc></record>";
                    strInter2 = string.Format(strInter2, strHeader4,strHeader5,strHeader6);
					strXML = string.Format(strXML,strInter2);

                    DGDeptList.RecordCount = 0;
				}
			}
			else
			{
                string strInter3 =
                    "<record><DeptID></DeptID><DeptName ColumnName='{0}' Width='0.35'></DeptName><DeptSort ColumnName='{1}' Width='0.10'></DeptSort><DeptPrincipal ColumnName='部门负责人' Width='0.12'></DeptPrincipal><UpperLeader ColumnName='分管领导' Width='0.10'></UpperLeader><DeptDesc ColumnName='{2}' Width='0.30'></DeptDesc></record>";
                strInter3 = string.Format(strInter3, strHeader4, strHeader5, strHeader6);
				strXML = string.Format(strXML,strInter3);

                DGDeptList.RecordCount = 0;
			}
			if (ds != null)
				ds.Dispose();


            DGDeptList.PageSize = 40;
            DGDeptList.Identify = 1;
            DGDeptList.WidthStyle = UserWebControl.DataGrid.DataGrid.EnumWidthStyle.Width_Percent;
            DGDeptList.DataSource = strXML;
            DGDeptList.SetDisabled(Department.GetUsedDept());
		}

		#region  操作按钮
		private void DGDeptList_PageChange(object sender, int PageNo,string sortField,string sortOrder)
		{
			// Paging reuses the filter and order stored in ViewState, so the current search
			// survives page changes.
			InitGrid(this.ViewState["Cond"].ToString(),this.ViewState["Order"].ToString(),PageNo);
		}
		private void DGDeptList_ButtonClick(object sender, string ButtonName)
		{
			if (ButtonName == strDel)
			{
				deleteBatch();
			}
            // A search restarts at page 1 before the filter is rebuilt.
            if (ButtonName == search) {
                DGDeptList.PageNo = 1;
                Search();
            }
		}
		#endregion


		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string _strCond = "";
			if (textfield.Value.Length >0 )
			{
				// Apostrophes are doubled before the keyword goes into the LIKE condition; for
				// example ab'c becomes like'%ab''c%'.
				_strCond+=" And DeptName like'%"+this.textfield.Value.Replace("'","''")+"%'";
			}
			this.ViewState["Cond"]=_strCond;
			// Clearing strOUID makes this and every later InitGrid call pass an empty node ID; the
			// stored filter lets paging keep the search.
			this.ViewState["strOUID"] =string.Empty;
			this.InitGrid(_strCond,this.ViewState["Order"].ToString(),firstPageNo);

		}
        private void Search() {

            string _strCond = "";
            if (textfield.Value.Length > 0) {
                _strCond += " And DeptName like'%" + this.textfield.Value.Replace("'", "''") + "%'";
            }
            //查找对话框另填的负责人、分管领导
            foreach (string field in new string[] { "DeptPrincipalName", "UpperLeaderName" }) {
                string value = Request.Form[field] ?? "";
                if (value.Length > 0) {
                    _strCond += " And " + field + " like'%" + value.Replace("'", "''") + "%'";
                }
            }
            this.ViewState["Cond"] = _strCond;
            this.ViewState["strOUID"] = string.Empty;
            this.InitGrid(_strCond, this.ViewState["Order"].ToString(), firstPageNo);
        
        }
		/// <summary>
		/// 处理批量删除
		/// </summary>
		private void deleteBatch()
		{
			// Before each delete, three counts are read: users in the department whose deleteFlag
			// is not 1, undeleted child departments, and whether the department has an empty
			// parent. Any non-zero count stops the loop. Departments already deleted in this call
			// are then reported through DeleteIt and moved to the recycle bin, the strContainChild
			// alert is shown and the grid is refreshed. For example, with "A,B,C" and people in B,
			// A is deleted while B and C are left.
			StringBuilder stb=new StringBuilder();
			DalreBex.Departments.BLL.Department obDept=new DalreBex.Departments.BLL.Department();

			int returnValue = 0;
            string strTDelID = this.btnDelID.Value;
			string[] strArrayID = strTDelID.Split(',');
			for(int i=0;i<strArrayID.Length;i++) 
			{
				try
				{
					string strMessage = "";
					string message = @"<script language='javascript'>alert('{0}');</script>";
					string strPeopleNum = resume.GetObjIDOrName(strArrayID[i], " Count(RelationShipUsers.UserID) as Num ", "DeptID", "RelationshipUsers,UsersInfo", " and usersInfo.deleteFlag!=1 and RelationShipUsers.userid=usersinfo.userid", dbOperator);//查找部门是否还有人
					string strwhere = " and deptparentID='{0}' and deptDelFlag=0";
					strwhere = string.Format(strwhere,strArrayID[i].Replace("'","''"));
					string strDeptNum = resume.GetObjIDOrName("0", " Count(DeptID) as Num","0", "department", strwhere, dbOperator);//查找部门是否有子部门
					string strwhere1 = " and deptparentID='' and deptid='{0}'";
					strwhere1 = string.Format(strwhere1,strArrayID[i].Replace("'","''"));
					string strDeptNum1 = resume.GetObjIDOrName("0", " Count(DeptID) as Num ", "0", "department", strwhere1, dbOperator);//查找是否为顶级部门
					//检查部门下是否有人，是否有子部门

					if (strPeopleNum != "0" || strDeptNum != "0" || strDeptNum1!="0")
					{
						returnValue = -1 ; 
						if(stb.ToString()!="")
						{
							// Drops the trailing comma before the IDs go to DeleteIt and the
							// recycle bin.
							stb.Remove(stb.Length-1, 1);
							this.Page.RegisterStartupScript("Delete","<script language='javascript'>DeleteIt('"+stb.ToString()+"')</script>");
							//已删除的部门放入回收站
							new DalreBex.Recycle.Recycle().InsertRecycleUser(ModuleType.Department,stb.ToString(),Session["UserCode"].ToString());
						}
						

						strMessage =  strContainChild;//"该部门中存在人员或子部门,不能被删除！";
						message = string.Format(message,strMessage);


						this.Page.RegisterStartupScript("DelDept",message);
						this.InitGrid(ViewState["Cond"].ToString(),this.ViewState["Order"].ToString(),this.DGDeptList.PageNo);

						return;
					}
					else
					{
						returnValue = 1 ; 
					}
					obDept.DeleteDept(strArrayID[i]);
					stb.Append(strArrayID[i]);
					stb.Append(",");
				}
				catch (Exception ex)
				{
                    // Rethrows with only the message, so the original exception type and stack are
                    // not kept.
                    throw new Exception(ex.Message);
				}
			}

			// Reaching this point means no ID was blocked, because a blocked one returns inside
			// the loop.
			if ( returnValue == 1 ) 
			{//成功删除

				if(stb.ToString()!="")
				{
					stb.Remove(stb.Length-1, 1);
					this.Page.RegisterStartupScript("Delete","<script language='javascript'>DeleteIt('"+stb.ToString()+"')</script>");

					string strDelIDs = stb.ToString();
					string operatorCode = Session["UserCode"].ToString();
					if(strDelIDs !=string.Empty)
					{
						DalreBex.Recycle.Recycle objRecycleBin = new DalreBex.Recycle.Recycle();
						objRecycleBin.InsertRecycleUser(ModuleType.Department,strDelIDs,operatorCode);
					}
				}
                
				this.InitGrid(ViewState["Cond"].ToString(),this.ViewState["Order"].ToString(),this.DGDeptList.PageNo);
			}
		}		

		private void LBBind_Click(object sender, System.EventArgs e)
		{
			// Re-renders the current page with the saved filter and order, without changing
			// either.
			this.InitGrid(ViewState["Cond"].ToString(),this.ViewState["Order"].ToString(),this.DGDeptList.PageNo);
		}
	}
}
