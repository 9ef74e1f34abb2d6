/*
 * Serves the dialog that adds a department (actionType "0") or edits one (actionType "1"). It
 * reads the department ID, the parent ID and the action from the query string on every request.
 * Page_Load fills localized captions through InitForm. On first load it either loads the stored
 * row through ReadDeptInfo or shows the new-department caption. Both buttons first refuse a parent
 * whose depth is already 13; adding then checks for a sibling with the same name before inserting,
 * while editing writes the form back through ModifyDeptToDB. Results reach the opener through
 * registered startup scripts calling DealTree or ModifyTree; Yes also closes the window, while
 * Apply keeps it open.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DalreBex.Base;
using DalreBex.IDAL;
using Resume = DalreBex.Resume.BLL.Resume;
using DalreBex.Departments.BLL;
using DalreBex.Departments.Entity;
using Roles = DalreBex.Roles.BLL;
using Organization;
using DalreBex.Globalization;
namespace DalreBex.Web.Departments
{
	/// <summary>
	/// DeptItem 的摘要说明。
	/// </summary>
	public class DeptItem : Page
	{
		protected System.Web.UI.WebControls.Label lbDeptID;
		protected System.Web.UI.WebControls.TextBox txtDeptID;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.TextBox txtDeptName;
		/// <summary>
		/// Text input that shows the parent department's name; the parent's ID itself is kept in
		/// the hidden deptid field.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText ddlParentList;
		protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
		protected System.Web.UI.WebControls.TextBox txtDeptOrder;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdDeptID;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdDeptName;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdParent;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdSeaquence;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnYes;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnApply;
		/// <summary>
		/// Static, so one value is shared by every request in the application; NewDept and
		/// ModifyDeptToDB set it to "1".
		/// </summary>
		protected static string isModify = "0";
		protected string Select = string.Empty;
		protected System.Web.UI.WebControls.RegularExpressionValidator Rid;
		/// <summary>
		/// Hidden field holding the chosen parent department's ID; the depth check, the
		/// duplicate-name check, NewDept and ModifyDeptToDB all read it.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden deptid;
		protected System.Web.UI.HtmlControls.HtmlInputText txtDeptPrincipal;
		protected System.Web.UI.HtmlControls.HtmlInputText txtUpperLeader;
		/// <summary>
		/// Hidden IDs behind the principal and upper-leader text inputs; these IDs, not the
		/// displayed names, are what get saved.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden deptPrincipalid;
		protected System.Web.UI.HtmlControls.HtmlInputHidden upperLeaderid;

		DBOperator dalSql = DBOperatorFactory.GetDBOperator();

		/// <summary>
		/// ID of the department being edited, from the key query parameter; ReadDeptInfo and both
		/// save handlers use it.
		/// </summary>
		protected string keys="";
		public string htc = "";
		protected DataSet ds;
		/// <summary>
		/// "0" means add and "1" means modify; with any other value both buttons run only the depth
		/// check and save nothing.
		/// </summary>
		protected string actionType;
		protected string Title = string.Empty;
		protected string strRoleValidate;
		public string atitle = "";
		/// <summary>
		/// Parent department ID from the ouID query parameter; ReadDeptInfo treats an empty value
		/// as a top-level department.
		/// </summary>
		protected string ouID;

		public string strRid = "";
		public string strDeptName = "";
		public string strParentDeptName = "";
		public string strNot = "";
		public string strDeptOrder = "";


		private void Page_Load(object sender, System.EventArgs e)
		{

            // A negative expiry makes the browser fetch the dialog again each time instead of
            // reusing a cached copy.
            Response.Expires = -1;

			// All three query parameters are required: Params.Get returns null for a missing one,
			// and ToString then throws.
			keys=Server.UrlDecode(Request.Params.Get("key").ToString());//部门编号
			ouID=Server.UrlDecode(Request.Params.Get("ouID").ToString());
			actionType = Server.UrlDecode(Request.Params.Get("actionType").ToString());

			string strUser = Session["UserCode"].ToString();
			System.Globalization.CultureInfo culture=(System.Globalization.CultureInfo) this.Session["culture"];
			htc=culture.Name+".css";	
			// InitForm runs on every request, postbacks included, because the messages it fills
			// (strTreeMaxLayer, strDeptIDISHaved and the others) are plain fields that do not
			// survive between requests.
			InitForm(actionType);
			
            ddlParentList.Attributes.Add("title", atitle);
            objRole = new DalreBex.Roles.BLL.Role(strUser, "IOA_System");
			if (!IsPostBack)
			{
				// Apply is offered only when adding, so several departments can be entered in a
				// row; editing has only Yes.
				if(actionType=="1")
					btnApply.Visible=false;
				else
					btnApply.Visible=true;
				
				// ReadDeptInfo reads the user code from ViewState, so it must be stored before
				// ReadDeptInfo is called below.
				this.ViewState["CurUserID"]=strUser;
                if (actionType == "1")
                    ReadDeptInfo(keys);
                if (actionType == "0")
                    lbDeptID.Text = strNewDept;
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
			this.btnYes.ServerClick += new System.EventHandler(this.btnYes_ServerClick);
			this.btnApply.ServerClick += new System.EventHandler(this.btnApply_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		/// <summary>
		/// Loads every caption and message from the DeptItem resource set. The title switches
		/// between Modify and Add depending on actionType.
		/// </summary>
		private void InitForm(string actionType)
		{
			Localization lang = new Localization("DalreBex.Web.Departments.Globalization.DeptItem.DeptItem", typeof(DalreBex.Web.Departments.DeptItem));
						
			btnYes.Value=lang.GetString("yes");
			btnApply.Value=lang.GetString("Apply");
			btnCancel.Value=lang.GetString("cancel");
			Rid.ErrorMessage=lang.GetString("Rid");
			ValidationSummary1.HeaderText=lang.GetString("err");
			strRoleValidate=lang.GetString("roleValidate");
			strNewDept=lang.GetString("newdept");
			strTreeMaxLayer=lang.GetString("treemaxlayer");
            strNewNextDept = lang.GetString("newnextdept");
            strDeptIDISHaved = lang.GetString("deptidhaveed");
			tdSeaquence.InnerHtml =lang.GetString("tdSeaquence");
			tdRemark.InnerHtml=lang.GetString("tdRemark");
			tdParent.InnerHtml=lang.GetString("tdParent");
			tdDeptName.InnerHtml=lang.GetString("tdDeptName");
			RangeValidator1.ErrorMessage=lang.GetString("RangeValidator1");
			RequiredFieldValidator1.ErrorMessage = lang.GetString("Requiredfieldvalidator2");
			strDeptOrder=lang.GetString("RangeValidator1");
			Select=lang.GetString("Select");
			atitle=lang.GetString("atitle");
			if(actionType=="1")
				Title =lang.GetString("Modify");
			else
				Title =lang.GetString("Add");

			Requiredfieldvalidator2.ErrorMessage = lang.GetString("EmptyParentDept");
			strRid=lang.GetString("Rid");
			strDeptName=lang.GetString("Requiredfieldvalidator2");
			strParentDeptName=lang.GetString("EmptyParentDept");
			strNot=lang.GetString("not");
		}
		/// <summary>
		/// Builds the new department from the form, taking a fresh ID from IDCreator and the
		/// parent, principal and leader IDs from the hidden fields, and then inserts it. The role
		/// record for the new department is created under its parent only when InsertDept reports
		/// success. The entity is returned even when InsertDept returns false, so callers still
		/// build their tree script from it. An empty order box gives SequenceID 9999; non-numeric
		/// text makes Convert.ToInt32 throw.
		/// </summary>
		private DalreBex.Departments.Entity.Department NewDept(string ouID)
		{
			DalreBex.Departments.Entity.Department InsertDept=new DalreBex.Departments.Entity.Department();
			InsertDept.DeptId=DalreBex.Departments.IDCreator.CreateID("Department");
			InsertDept.DeptName=txtDeptName.Text.Trim();
			InsertDept.Remark=txtRemark.Text.Trim();
			InsertDept.ParentID = this.deptid.Value;
			InsertDept.DeptPrincipal = this.deptPrincipalid.Value;
			InsertDept.UpperLeader = this.upperLeaderid.Value;
            InsertDept.SequenceID = txtDeptOrder.Text.Trim().Length == 0 ? 9999 : Convert.ToInt32(txtDeptOrder.Text);
			DalreBex.Departments.BLL.Department dept = new DalreBex.Departments.BLL.Department();
			try 
			{
				if (dept.InsertDept(InsertDept)) 
				{
					DalreBex.Roles.BLL.Role role=new DalreBex.Roles.BLL.Role();
					role.InsertNewDeptRole(InsertDept.ParentID,InsertDept.DeptId);
				}
				isModify = "1";
				return InsertDept;
			}
			catch (Exception ex) 
			{				
				throw ex;
			}
		}
		/// <summary>
		/// Fills a drop-down with every department that GetOtherDepts returns, indented by
		/// SortLevel with one "－－" per level above 1. For example, SortLevel 3 gives "－－－－" and a
		/// blank level counts as 0, so it gets no indent. The entry matching ouID is then selected.
		/// An empty result yields a single strNot item with an empty value.
		/// </summary>
		private void BindDept(DropDownList ddl, string key)
		{
			DataSet ds = GetOtherDepts(key) ;//获取绑定部门下拉框中数据
				
			if(ds!=null)
			{
				if(ds.Tables[0].Rows.Count>0)
				{
					foreach(DataRow row in ds.Tables[0].Rows)//对父类下拉列表中数据进行树型展现
					{
						int sortlevel=0;
						if(row["SortLevel"].ToString().Trim()!="")
							sortlevel=Convert.ToInt32(row["SortLevel"].ToString());
						string str="";
						for(int i=1;i<sortlevel;i++)
							str+="－－";
						string strList=str+row["DeptName"].ToString();
						ListItem Item=new ListItem(strList,row["DeptID"].ToString());
						ddl.Items.Add(Item);
					}
					DalreBex.Resume.BLL.Resume.FindValueInDDL(ddl,ouID);
				}
				else
				{
					ListItem Item=new ListItem(strNot,"");
					ddl.Items.Add(Item);
				}
				if(ds!=null)
					ds.Dispose();					
			}
		}

		//添加下一级部门不能超过13层
		private string strTreeMaxLayer;

		/// <summary>
		/// Writes the form back to DeptID. The stored parent is read first: when it is empty the
		/// department is top-level, and an empty parent is passed again. So only a department that
		/// already has a parent can be moved under the one in deptid. The order defaults to 1 when
		/// the box is blank; for example "" gives 1 and "5" gives 5.
		/// </summary>
		private void ModifyDeptToDB(string DeptID)
		{
			//更新数据库
			DalreBex.Departments.BLL.Department dept = new DalreBex.Departments.BLL.Department();	
			
			try
			{
				//根据部门ID取其父部门编号
                string OldParentID = resume.GetObjIDOrName(DeptID, "DeptParentID", "DeptID", "Department", "", dalSql);
				//部门排序
				int seqId=1;
				if(txtDeptOrder.Text.Trim() != "")
				{
                    seqId = txtDeptOrder.Text.Length == 0 ? 9999 : Convert.ToInt32(txtDeptOrder.Text);
				}
				string parentdept="";
				if(OldParentID.Length>0)
					parentdept=deptid.Value;
				dept.UpdateDept(DeptID,txtDeptName.Text.Trim(),txtRemark.Text,seqId,0,parentdept,deptPrincipalid.Value,upperLeaderid.Value);
				isModify="1";
			}
			catch (Exception ex2)
			{
				throw ex2;
			}
		}
		/// <summary>
		/// 判断是否超过13层
		/// </summary>
		/// <param name="strPara">部门ID</param>
		/// <returns>true超过,false不超过</returns>
		private bool GetTreeMaxLayer(string strPara)
		{
			bool returnValue = false;
            // The level is read from vw_Depts for the chosen parent, and this check runs for edits
            // as well as additions.
            string strLayer = resume.GetObjIDOrName(strPara, "sortlevel", "DeptID", "vw_Depts", "", dalSql);
            // The comparison is on the string, so only a parent whose level reads exactly "13"
            // blocks the save; a parent at 12 passes and the new child lands at 13.
            if (strLayer == "13")
            {
                string message = "<script languge='javascript'>function aa(){alert('" + strTreeMaxLayer + "');return false;}aa();</script>";
                this.Page.RegisterStartupScript("MaxLayer", message);
                returnValue = true;
            }
			return returnValue;
		}
		
		/// <summary>
		/// 填充非唯一性字段
		/// </summary>
		private void ReadDeptInfo(string DeptID)
		{
			//从数据库中读取部门信息填充控件
			DalreBex.Departments.BLL.Department dept=new DalreBex.Departments.BLL.Department();
			// GetAllDepartment returns the matching row in table 1, filtered for ouID and the
			// current user; DeptID is quoted with doubled apostrophes.
			DataSet ds=dept.GetAllDepartment("vw_Depts"," and DeptID = '" + DeptID.Replace("'","''") +"'",ouID,1,this.ViewState["CurUserID"].ToString());
			
			if (ds.Tables.Count == 0 || ds.Tables[1].Rows.Count == 0)
				return ;
			
            DataRow dataRow = ds.Tables[1].Rows[0];

			if(ds!=null)
				ds.Dispose();

            // The name is HTML-decoded once, and the same decoded text fills both the label and
            // the edit box.
            string name = Server.HtmlDecode(dataRow["DeptName"].ToString());

            this.txtDeptID.Text = Server.HtmlDecode(dataRow["DeptID"].ToString());//显示部门编号
            this.lbDeptID.Text = name;

            this.txtDeptName.Text = name;//显示部门名称

            // strDeptOldName is static, so the value kept here is shared across all requests and
            // users.
            strDeptOldName = this.txtDeptName.Text;

            this.txtRemark.Text = dataRow["DeptDesc"].ToString();

            this.txtDeptPrincipal.Value = dataRow["DeptPrincipalName"].ToString();
            this.txtUpperLeader.Value = dataRow["UpperLeaderName"].ToString();


            this.deptPrincipalid.Value = dataRow["DeptPrincipal"].ToString();
            this.upperLeaderid.Value = dataRow["UpperLeader"].ToString();

			//部门排序
            this.txtDeptOrder.Text = dataRow["DeptSort"].ToString();

			// An empty ouID means a top-level department. The parent box is cleared and validation
			// is switched off on both buttons, so the form can post with no parent chosen.
			if (this.ouID.Length == 0)
			{
				this.btnApply.CausesValidation = false;
				this.btnYes.CausesValidation =false;
                this.ddlParentList.Value = "";
				this.deptid.Value ="";
			}
			else
			{
				Organization.Department dept2=new Organization.Department(ouID);
                this.ddlParentList.Value = dept2.Name;
			    this.deptid.Value = ouID;
				this.btnApply.CausesValidation = true;
				this.btnYes.CausesValidation =true;
			}
		}
		/// <summary>
		/// Empties the entry boxes after Apply adds a department. deptid and the principal and
		/// leader fields keep their values, so by default the next department goes under the same
		/// parent.
		/// </summary>
		private void ClearText()
		{
			txtDeptID.Text = "";
			lbDeptID.Text = "";
			txtDeptName.Text = "";
			txtRemark.Text = "";
			txtDeptOrder.Text="";
			lbDeptID.Text = strNewNextDept;
		}
		private static string strDeptOldName;
		private DalreBex.Resume.BLL.Resume resume = new DalreBex.Resume.BLL.Resume();
		private string strNewDept;
        private string strDeptIDISHaved;
        private string strNewNextDept;

		/// <summary>
		///  判断同级中已存在该名称
		/// </summary>
		private bool IsHaveDeptName()
		{
			bool _retVal=false;
			// Names are checked only among siblings: the lookup matches DeptName under the same
			// DeptParentId, so the same name under another parent is allowed. Any non-empty result
			// alerts strDeptIDISHaved and returns true.
			string _strCond=" and DeptParentId='"+this.deptid.Value.Replace("'","''")+"'";
			string _strValue = resume.GetObjIDOrName(txtDeptName.Text.Trim().Replace("'","''"), "DeptName", "DeptName", "Department", _strCond, dalSql);
            if (_strValue.Length > 0)
			{
				string strMessage = @"<script language='javascript'>window.alert('{0}');</script>";
				strMessage = string.Format(strMessage,strDeptIDISHaved);
				this.Page.RegisterStartupScript("HavedID",strMessage);
				_retVal=true;
			}
			return _retVal;
		}
		

		public DataSet GetOtherDepts(string strDeptID)
		{
			string strSQL;
			//不能将自己及下级部门列出来
			strSQL = "select * from vw_Depts where DeptID not in(select DeptID from fn_SortSub('Dept','"+(strDeptID ?? "").Replace("'","''")+"')) ";
			return dalSql.ExecSQLReDataSet(strSQL);
		}
		
		private void btnYes_ServerClick(object sender, System.EventArgs e)
		{
			//判断父类下的部门层级是否已经超过十三层
			if (GetTreeMaxLayer(this.deptid.Value)) return;		

			if(actionType == "0")
			{
				if(IsHaveDeptName()) //验证是否重名
					return ;
				DalreBex.Departments.Entity.Department NewDept=this.NewDept("");
				// The script runs in this window after the postback. It calls DealTree with the
				// parent ID, new ID and name, then returns "AddOK" and closes the window. Parent
				// and name are JavaScript-encoded because they sit inside single-quoted literals.
				string strFunc="DealTree('" + HttpUtility.JavaScriptStringEncode(NewDept.ParentID) + "','" + NewDept.DeptId + "','" + HttpUtility.JavaScriptStringEncode(NewDept.DeptName) + "');window.returnValue = 'AddOK'; window.close();";

				this.Page.RegisterStartupScript("windowReturn","<script language='javascript'>"+strFunc+"</script>");
			}
			else if (actionType == "1")
			{
				//更新实体
				ModifyDeptToDB(keys);//更新数据库
                // Edits return "OK" instead; ModifyTree receives the department ID and the trimmed
                // new name.
                this.Page.RegisterStartupScript("windowReturn", "<script language='javascript'>ModifyTree('" + HttpUtility.JavaScriptStringEncode(keys) + "','" + HttpUtility.JavaScriptStringEncode(txtDeptName.Text.Trim()) + "');window.returnValue = 'OK';window.close();</script>");				
			}
		}

		/// <summary>
		/// Same checks and saves as btnYes, but the window stays open. After adding, only DealTree
		/// runs and the form is cleared for the next entry; after editing, no script is sent back.
		/// </summary>
		private void btnApply_ServerClick(object sender, System.EventArgs e)
		{
			//判断父类下的部门层级是否已经超过十三层
			if (GetTreeMaxLayer(this.deptid.Value)) return;
			
			if(actionType == "0")
			{
				if(IsHaveDeptName()) //验证是否重名
					return ;
				DalreBex.Departments.Entity.Department NewDept=this.NewDept("");
				string strFunc="DealTree('" + HttpUtility.JavaScriptStringEncode(NewDept.ParentID) + "','" + NewDept.DeptId + "','" + HttpUtility.JavaScriptStringEncode(NewDept.DeptName) + "')";
                this.Page.RegisterStartupScript("windowReturn", "<script language='javascript'>" + strFunc + "</script>");
				this.ClearText();
			}
			else if (actionType == "1")
			{
				ModifyDeptToDB(keys);//更新数据库			
			}		
		}
		
		private DalreBex.Roles.BLL.Role objRole;
        protected System.Web.UI.HtmlControls.HtmlInputText hidTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegVRemark;
        protected System.Web.UI.HtmlControls.HtmlInputHidden IsApply;
        protected System.Web.UI.WebControls.CompareValidator CompareTxt;
	}
}
