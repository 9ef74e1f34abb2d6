/*
 * Renders a department search dialog with keyword, principal and leader inputs and localized
 * search, confirm and cancel captions. The captions come from the same resource set as DeptList.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using DalreBex.Base;
using DalreBex.IDAL;
using System.Web.UI.WebControls;
using DalreBex.Globalization;
namespace DalreBex.Web.Departments
{

	public class DeptLookUp : Page
	{
		protected System.Web.UI.WebControls.Label tdKeyWord;
		protected System.Web.UI.HtmlControls.HtmlInputText textfield;
		protected System.Web.UI.HtmlControls.HtmlInputText txtPrincipal;
        protected string search = "";
        protected System.Web.UI.HtmlControls.HtmlInputText txtLeader;
        protected string sure = "";
        protected string Can = "";
        public string htc = "";
		private void Page_Load(object sender, System.EventArgs e)
		{
			System.Globalization.CultureInfo culture=(System.Globalization.CultureInfo) this.Session["culture"];
			htc=culture.Name+".css";	
			// sure, Can and search are plain fields, so they are empty on a postback; only the
			// label keeps its text, through ViewState.
			if(!IsPostBack)
			    InitForm();
		}

		private void InitForm()
		{
			Localization lang = new Localization("DalreBex.Web.Departments.Globalization.DeptList.DeptList", typeof(DeptList));
						
			tdKeyWord.Text =lang.GetString("keywords");
            sure = lang.GetString("sure");
            Can = lang.GetString("Can");
            search = lang.GetString("search");

           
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

			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
	}
}
