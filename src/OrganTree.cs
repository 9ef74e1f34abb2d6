/*
 * User control that builds a TreeView from the departments returned for the session user under the
 * IOA_Company role. It starts at a row with an empty deptparentid and adds children depth-first.
 * Each node links to cUrl with ?nodeid= followed by the department ID and then param, and opens in
 * Target. The tree is built only on first load, from properties the host page has already set.
 */
namespace DalreBex.Web.Departments
{
	using System;
	using System.Data;
	using System.Web;
	using Microsoft.Web.UI.WebControls;
	using System.Web.UI;
	using DalreBex.Roles.BLL;

	/// <summary>
	///WebTreeMenu 的摘要说明。
	/// </summary>
	 public class OrganTree : System.Web.UI.UserControl
	 {
		 private DataTable deptsTb = null;
		 private string strCTarget ="";
		 protected string otherParam = "";
		 private string strCUrl ="";	
		 private string selectNodeID="";
		 private string strhdNodeText=""; //存放指定节点的设定唯一标识。
		 private string strSort = "";
		 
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
			 this.Load += new System.EventHandler(this.Page_Load);
		 }
		 #endregion
		 protected Microsoft.Web.UI.WebControls.TreeView OuTree;
		 public string Target
		 {
			 set{strCTarget = value;}
			 get{return strCTarget;}
		 }
		
		
		 public string param
		 {
			 set{otherParam = value;}
			 get{return otherParam;}
		 }

		 public string cUrl
		 {
			 set{strCUrl = value;}
			 get{return strCUrl;}
		 }

		 public string SelectNodeID
		 {
			 set{selectNodeID = value;}
			 get{return selectNodeID;}
		 }

		 public string hdNode
		 {
			 get{return strhdNodeText;}
			 set{strhdNodeText = value;}
		 }

		 public string SortNode
		 {
			 get{return strSort;}
			 set{strSort = value;}
		 }
		 private string strUser = string.Empty;
		 private void Page_Load(object sender, System.EventArgs e)
		 {
			 if (! Page.IsPostBack) 
			 {
				 // Without a UserCode in the session, strUser stays empty and is still passed to
				 // Role.
				 if(Session["UserCode"]!=null)
					 strUser = Session["UserCode"].ToString();
				 CreateTree();
			 }
		 }

		 private void CreateTree()
		 {
			 
			 Role role = new Role(strUser,"IOA_Company");
			 deptsTb = role.GetRoleDeptsByUserID(strUser,"IOA_Company");
			 TreeNode rootNode = new TreeNode();
			 if(deptsTb != null)
			 {
				 deptsTb.TableName="deptinfo";
				 // Only the first row with an empty parent becomes the root; if there is none, or
				 // the table is null, the tree stays empty.
				 DataRow[] dr = deptsTb.Select("deptparentid=''");
				 if((dr!=null) && (dr.Length>0))
				 {
					 rootNode.ID = dr[0]["DeptID"].ToString();
					 rootNode.Text = HttpUtility.HtmlEncode(dr[0]["DeptName"].ToString());
					 string haschild = dr[0]["haschild"].ToString();
					 if(haschild == "-1")
						 rootNode.DefaultStyle.CssText = "color:Gray;";
					 // E.g. cUrl "DeptList.aspx", ID "7" and an empty param give
					 // "DeptList.aspx?nodeid=7".
					 rootNode.NavigateUrl = string.Format(cUrl + "?nodeid={0}" + "{1}",rootNode.ID,otherParam);
					 rootNode.Target=strCTarget;
					 rootNode.Expanded = true;
					 rootNode.Type = "1";
					 OuTree.Nodes.Add(rootNode);
					 AddChild(rootNode);
				 }
	
			 }

		 }
		
		 //增加子节点
		 private void AddChild(TreeNode node)
		 {
			 DataView view = new DataView();
			 view.Table = deptsTb;
			 // Children are taken from deptsTb by parent ID and ordered by SortNode; an empty
			 // SortNode keeps the table order.
			 string rowFilter="DeptParentID='" + node.ID + "'";
			 view.RowFilter = rowFilter;
			 view.Sort = strSort;
			 foreach(DataRowView rv in view)
			 {
				 TreeNode newNode = new TreeNode();
				 newNode.ID = rv["DeptID"].ToString();
				 newNode.Text = HttpUtility.HtmlEncode(rv["DeptName"].ToString());
				 newNode.NavigateUrl = string.Format(cUrl + "?nodeid={0}" + "{1}",newNode.ID,otherParam);
				 newNode.Target=strCTarget;
				 // haschild and issubdept choose the node state. -1 grays and expands the node; 1
				 // with issubdept 0 expands it; 1 with 1 collapses it and adds an empty
				 // placeholder child so it shows as expandable. Any other value only sets Type
				 // "1".
				 string haschild = rv["haschild"].ToString();
				 if(haschild == "-1")
				 {
					 newNode.DefaultStyle.CssText = "color:Gray;";
					 newNode.Expanded = true;
					 newNode.Type = "1";
				 }
				 else
				 {
					 string hassubchild = rv["issubdept"].ToString();
					 if(haschild == "1" && hassubchild =="0")
					 {
						 newNode.Expanded = true;
						 newNode.Type = "1";
					 }
					 else if(haschild == "1" && hassubchild =="1")
					 {
						 newNode.Expanded = false;
						 TreeNode subNode = new TreeNode();
						 newNode.Nodes.Add(subNode);
						 newNode.Type = "0";
					 }
					 else
						 newNode.Type = "1";
				 }
				 node.Nodes.Add(newNode);
				 // The recursion adds real children after any placeholder, if deptsTb holds rows
				 // for them.
				 AddChild(newNode);
				 // "0" and "1" select the root's first or second child by index path; any other
				 // non-empty value selects the node with that ID. The check runs after the child
				 // is added, so GetNodeIndex reflects its place in the tree.
				 if(selectNodeID == "0")
					 OuTree.SelectedNodeIndex="0.0";
				 else if(selectNodeID == "1")
					 OuTree.SelectedNodeIndex="0.1";
				 else if(selectNodeID != "" && selectNodeID == newNode.ID)
					 OuTree.SelectedNodeIndex=newNode.GetNodeIndex();
			 }
		 }
	 }
}
