/*
 * Renders a checkbox tree of the departments for selection, rooted at the first department with an
 * empty parent ID. On first load Page_Load reads the user's permitted department list into
 * deptList. tvInit then loads every department into m_ds, and FindNextNode builds the tree
 * depth-first from it. A node gets a real checkbox only when IsPermit finds it or an ancestor in
 * deptList. The department given by the DeptID request value, and its subtree, are shown with
 * disabled checkboxes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using System.Data.SqlClient;
using DalreBex.Base;
using DalreBex.Globalization;
using DalreBex.IDAL;
using DalreBex.Roles.BLL;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace DalreBex.Web.Departments
{
	/// <summary>
	///		DeptSel 的摘要说明。
	/// </summary>
	public class DeptSel : DalreBex.Base.Page
	{
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnClose;
		protected Microsoft.Web.UI.WebControls.TreeView tvDepts;
		protected System.Web.UI.HtmlControls.HtmlInputHidden checkedvalue;
		public string title;
		public string conf;
		public string no;
		public string expandAllNode;
		public string closeAllNode;
		protected System.Web.UI.HtmlControls.HtmlInputHidden checkedtext;
		public string sele;
		/// <summary>
		/// IsPermit reads this as a comma-separated list of department IDs.
		/// </summary>
		private string deptList;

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
		/// <summary>
		/// Trimmed DeptID request value naming the department to disable; empty disables none.
		/// </summary>
		public string strDeptID ="";
		public string htc="";
		private bool boolFlag = false;
		/// <summary>
		/// Read by FindNextNode and IsParentPermit, then disposed at the end of tvInit, so both
		/// must run before that point.
		/// </summary>
		private DataSet m_ds = new DataSet();
		private void Page_Load(object sender, System.EventArgs e)
		{
            // The culture name picks the stylesheet, e.g. en-US gives "en-US.css"; a missing
            // culture entry throws here.
            System.Globalization.CultureInfo culture = (System.Globalization.CultureInfo)Session["culture"];
            htc = culture.Name + ".css";
			Response.Buffer = true; 
			Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1); 
			Response.Expires = 0; 
			Response.CacheControl = "no-cache"; 
			
			
			if(Request["DeptID"] != null )
				strDeptID =Request["DeptID"].ToString().Trim();

			// The tree and deptList are built only on first load, not on postback.
			if (!Page.IsPostBack) 
			{
				InitText();
				string usercode =Session["UserCode"].ToString();
				Role role =new Role(usercode,"IOA_Company");
				deptList=role.GetRoleDepts();
				// The close button sets window.returnValue to an empty string before closing; OK
				// posts back only if CheckInput returns true.
				tvDepts.Attributes.Add("oncheck","tree_oncheck(this)");
				btnClose.Attributes.Add("onclick",
					"Javascript:window.returnValue=\"\";window.close();");
				btnOK.Attributes.Add("onclick","return CheckInput()");
				tvInit();
			}
			
		}
		private void InitText()
		{
			DalreBex.Globalization.Localization l=new DalreBex.Globalization.Localization("DalreBex.Web.Departments.Globalization.DeptSel.DeptSel",typeof(DeptSel));
			title=l.GetString("title");
			conf=l.GetString("conf");
			no=l.GetString("no");
			sele=l.GetString("sele");
			expandAllNode=l.GetString("expandAllNode");
			closeAllNode=l.GetString("closeAllNode");
			btnOK.Text=conf;
			btnClose.Text=no;
		      
		}
		public void tvInit()
		{	
			// If no department has an empty parent, reading Rows[0] below throws.
			string sqlstr="select top 1 DeptID,DeptName,DeptParentID from vw_Depts where DeptParentID = '' order by SortId,DeptSort";
			DataTable dtfirst=dbOperator.ExecSQLReDataTable(sqlstr);
		
			string sql="select DeptID,DeptName,DeptParentID from vw_Depts  order by SortId,DeptSort";
			m_ds=dbOperator.ExecSQLReDataSet(sql);
			TreeNode node=new TreeNode();
			node.ID=dtfirst.Rows[0]["DeptID"].ToString();
			node.NodeData=dtfirst.Rows[0]["DeptName"].ToString();
			// Names are HTML-encoded; a node that is not permitted shows a disabled HTML checkbox
			// inside its label instead of a TreeView checkbox.
			if(IsPermit(node.ID))
			{
				node.CheckBox  = true;
				node.Text=HttpUtility.HtmlEncode(node.NodeData);
			}
			else
				node.Text="<input type='checkbox' disabled='true'>"+HttpUtility.HtmlEncode(node.NodeData);

			node.Expanded = true;
			// Excluding the root also sets boolFlag, which FindNextNode passes down so that every
			// node becomes unselectable.
			if(strDeptID!="" && strDeptID == node.ID)
			{
				node.CheckBox  = false;
				boolFlag = true;
				node.Text="<input type='checkbox' disabled='true'>"+HttpUtility.HtmlEncode(node.NodeData);
			}
			FindNextNode(node,boolFlag);
			tvDepts.Nodes.Add(node);
		
			if (dtfirst != null)
				dtfirst.Dispose();
			if (m_ds != null)
				m_ds.Dispose();
		}

		/// <summary>
		/// A child is disabled and marked Type "1" when it is the excluded department or its parent
		/// is already marked, so the mark spreads down the subtree. Example: excluding B, with
		/// child B1 and grandchild B1a, disables all three, while B's siblings keep their
		/// permission-based checkbox.
		/// </summary>
		public void FindNextNode(TreeNode node,bool boolFlag)
		{
			string strText=string.Format("DeptParentID = '{0}' ",node.ID);
			DataRow[] rows = m_ds.Tables[0].Select(strText);
			for (int j=0;j<rows.Length;j++)
			{
				TreeNode sonnode=new TreeNode();
				sonnode.NodeData=rows[j]["DeptName"].ToString();
				sonnode.ID=rows[j]["DeptID"].ToString();
				if(IsPermit(sonnode.ID))
				{
					sonnode.Text=HttpUtility.HtmlEncode(sonnode.NodeData);
					sonnode.CheckBox = true;
				}
				else
					sonnode.Text="<input type='checkbox' disabled='true'>"+HttpUtility.HtmlEncode(sonnode.NodeData);
			
				if((strDeptID!="" && strDeptID == sonnode.ID)||(node.Type=="1"))
				{
					sonnode.CheckBox = false;
					sonnode.Type="1";
					sonnode.Text="<input type='checkbox' disabled>"+HttpUtility.HtmlEncode(sonnode.NodeData);
				}
				
				node.Nodes.Add(sonnode);
				if(boolFlag == true)
				{
					sonnode.CheckBox = false;
					sonnode.Text="<input type='checkbox' disabled>"+HttpUtility.HtmlEncode(sonnode.NodeData);
				}
				FindNextNode(sonnode,boolFlag);
			}
		}
		
		/// <summary>
		/// Wrapping both sides in commas matches whole IDs only: ID "1" gives ",1,", which is not
		/// found in ",12,30,", while "30" matches. When the ID itself is not listed, its ancestors
		/// decide.
		/// </summary>
		private bool IsPermit(string id)
		{
			bool checkflag =false;
			string tmpid = "," + id + ",";
			string tmpdeptlist = "," + deptList + ",";
			if (tmpdeptlist.IndexOf(tmpid) != -1)
				checkflag = true;
			else
				checkflag = IsParentPermit(id);
			return checkflag;
		}
		/// <summary>
		/// Climbs one parent per call through m_ds and returns false once id has no row there.
		/// </summary>
		private bool IsParentPermit(string id)
		{
			bool checkflag = false;
			string filter=string.Format("DeptID = '{0}' ",id);
			DataRow[] rows = m_ds.Tables[0].Select(filter);
			if(rows.Length>0)
			{
				string deptParentId=rows[0]["deptParentId"].ToString();
				string tmpid = "," + deptParentId + ",";
				string tmpdeptlist = "," + deptList + ",";
				if (tmpdeptlist.IndexOf(tmpid) != -1)
					checkflag = true;
				else
					checkflag = IsParentPermit(deptParentId);
			}
			return checkflag;
		}
	}
}
