/*
 * Answers XML posts: it reads the request body and checks the Flag element under root. For
 * GetSubDeptsByID it writes the direct sub-departments of the posted deptid as XML and ends the
 * response. Each record carries deptid, deptname and haschild in CDATA sections.
 */
namespace DalreBex.Web.Departments
{
    using System;
    using System.Text;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Xml;
    using DalreBex.IDAL;
    using DalreBex.Base;

	/// <summary>
	/// XmlHttp 的摘要说明。
	/// </summary>
	public class XmlHttp :DalreBex.Base.Page
	{
        private void Page_Load(object sender, System.EventArgs e)
        {
            XmlDocument xmlDoc=new XmlDocument();
            // With no resolver set, external DTDs or entities referenced by the posted XML are not
            // fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(Request.InputStream);
            // A body without a Flag element leaves root null, so the switch throws; unknown flags
            // match no case and call nothing.
            XmlNode root = xmlDoc.SelectSingleNode("//root//Flag");

            switch (root.InnerText) 
            {
                case "GetSubDeptsByID":
                    XmlNode subdeptxml = xmlDoc.DocumentElement.SelectSingleNode("//root//deptid");
                    string deptid = subdeptxml.InnerText;
                    this.GetSubDeptsByID(deptid);
                    break;

            }

        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void GetSubDeptsByID(string deptID)
        {

            DalreBex.Roles.BLL.Role role = new DalreBex.Roles.BLL.Role();
            DataTable dtTb = role.GetFirstSubDeptByDeptID(deptID);
            StringBuilder sb = new StringBuilder();
            string responseString = string.Empty;

            try
            {
                // No rows, or an exception while building, gives an empty body. One row gives e.g.
                // <root><record><deptid><![CDATA[12]]></deptid><deptname>…</deptname><haschild>…</haschild></record></root>.
                if( (dtTb!=null) && (dtTb.Rows.Count>0))
                {
                    sb.Append("<root>");

                    foreach(DataRow row in dtTb.Rows)
                    {
                        sb.Append("<record>");
                        sb.Append("<deptid>");
                        sb.Append("<![CDATA[" + row["DeptID"].ToString() + "]]>");
                        sb.Append("</deptid>");

                        sb.Append("<deptname>");
                        sb.Append("<![CDATA[" + row["DeptName"].ToString() + "]]>");
                        sb.Append("</deptname>");

                        sb.Append("<haschild>");
                        sb.Append("<![CDATA[" + row["haschild"].ToString() + "]]>");
                        sb.Append("</haschild>");

                        sb.Append("</record>");

                    }

                    sb.Append("</root>");

                    responseString = sb.ToString();
                }
            }
            catch
            {
                responseString = string.Empty;
            }
            finally
            {
                // The table is disposed whether or not building succeeded.
                if (dtTb != null) dtTb.Dispose();
            }

            Response.Write(responseString);
            // Response.End stops the page here, so no page markup follows the XML; it sits outside
            // the try, so the catch does not swallow it.
            Response.End();

        }
    }
}
