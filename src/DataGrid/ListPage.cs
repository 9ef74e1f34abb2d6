/*
 * Renders a grid from an XML string kept in ViewState: a toolbar of image buttons, a table with
 * optional key check boxes, and a pager of post-back links. RenderContents builds the markup from
 * Buttons, DataSource, Identify, PageNo, PageSize and RecordCount. RaisePostBackEvent sends a
 * posted page argument to PageChange after storing the new page number. Any other argument goes to
 * ButtonClick as the button name.
 */
namespace UserWebControl.DataGrid
{
	using System;
	using System.Collections.Specialized;
	using System.Globalization;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Xml;

	/// <summary>
	/// 列表控件的公共类型。
	/// </summary>
	public class DataGrid : WebControl
	{
		public delegate void ButtonEventHandler(object sender, string buttonName);

		public enum EnumWidthStyle
		{
			Width_Percent
		}

		public DataGrid() : base(HtmlTextWriterTag.Div)
		{
		}
	}

	public class DataGridPage
	{
		public delegate void EventHandler(object sender, int pageNo, string sortField, string sortOrder);
	}

	/// <summary>
	/// 带工具栏、列表与分页的控件。DataSource 为 &lt;root&gt;&lt;record&gt;…&lt;/record&gt;&lt;/root&gt;：每个元素一列，
	/// ColumnName 为列头，Width 为所占宽度的比例；Identify 为 1 时第一个元素为行的键，不显示，作为复选框（名为 ID_chk）的值。
	/// 工具栏按钮先调用页面的 ID_ButtonClick(按钮名)，其返回 true 时回发并引发 ButtonClick；页码回发并引发 PageChange。
	/// </summary>
	public class ListPage : DataGrid, IPostBackEventHandler
	{
		public event DataGrid.ButtonEventHandler ButtonClick;
		public event DataGridPage.EventHandler PageChange;

		/// <summary>
		/// The key is the image URL and the value is the button name, as RenderContents reads them.
		/// </summary>
		public NameValueCollection Buttons
		{
			get
			{
				if (ViewState["Buttons"] == null)
					ViewState["Buttons"] = new NameValueCollection();
				return (NameValueCollection)ViewState["Buttons"];
			}
		}

		public int PageNo
		{
			get { return ViewState["PageNo"] == null ? 1 : (int)ViewState["PageNo"]; }
			set { ViewState["PageNo"] = value; }
		}

		public int PageSize
		{
			get { return ViewState["PageSize"] == null ? 40 : (int)ViewState["PageSize"]; }
			set { ViewState["PageSize"] = value; }
		}

		public int RecordCount
		{
			get { return ViewState["RecordCount"] == null ? 0 : (int)ViewState["RecordCount"]; }
			set { ViewState["RecordCount"] = value; }
		}

		public int Identify
		{
			get { return ViewState["Identify"] == null ? 0 : (int)ViewState["Identify"]; }
			set { ViewState["Identify"] = value; }
		}

		public EnumWidthStyle WidthStyle { get; set; }

		public string DataSource
		{
			get { return ViewState["DataSource"] == null ? "<root/>" : (string)ViewState["DataSource"]; }
			set { ViewState["DataSource"] = value; }
		}

		/// <summary>
		/// ids（以逗号分隔）所在行的复选框不可选。
		/// </summary>
		public void SetDisabled(string ids)
		{
			// The IDs are wrapped in commas so RenderContents can match whole IDs with IndexOf.
			ViewState["Disabled"] = "," + ids + ",";
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (eventArgument.StartsWith("page:"))
			{
				// An argument such as page:2 sets PageNo to 2; any other argument is treated as a
				// button name.
				PageNo = int.Parse(eventArgument.Substring(5));
				if (PageChange != null)
					PageChange(this, PageNo, "", "");
			}
			else if (ButtonClick != null)
				ButtonClick(this, eventArgument);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"toolbar\">");
			foreach (string image in Buttons)
			{
				string name = Buttons[image];
				writer.Write("<a href=\"javascript:void 0\" onclick=\"{0}\"><img src=\"{1}\" alt=\"\">{2}</a> ",
					HttpUtility.HtmlAttributeEncode("if(" + ClientID + "_ButtonClick('" + HttpUtility.JavaScriptStringEncode(name) + "'))" + Page.ClientScript.GetPostBackEventReference(this, name)),
					HttpUtility.HtmlAttributeEncode(image), HttpUtility.HtmlEncode(name));
			}
			writer.Write("</div><table class=\"list\" width=\"100%\" border=\"1\" cellspacing=\"0\">");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(DataSource);
			XmlNodeList records = doc.DocumentElement.ChildNodes;
			if (records.Count > 0)
			{
				// Headers and widths come from the first record only. Later records' cells are
				// written by position, not matched by element name.
				XmlNodeList columns = records[0].ChildNodes;
				writer.Write(Identify == 1 ? "<tr><th></th>" : "<tr>");
				// Width is parsed with the invariant culture and multiplied by 100, so 0.25
				// becomes 25%.
				for (int i = Identify; i < columns.Count; i++)
					writer.Write("<th width=\"{0}%\">{1}</th>", double.Parse(columns[i].Attributes["Width"].Value, CultureInfo.InvariantCulture) * 100,
						HttpUtility.HtmlEncode(columns[i].Attributes["ColumnName"].Value));
				writer.Write("</tr>");
				foreach (XmlNode record in records)
				{
					// With Identify 1, a record whose key element is empty is skipped entirely.
					if (Identify == 1 && record.FirstChild.InnerText == "")
						continue;
					writer.Write("<tr>");
					if (Identify == 1)
						writer.Write("<td><input type=\"checkbox\" name=\"{0}_chk\" value=\"{1}\"{2}></td>", ClientID, HttpUtility.HtmlAttributeEncode(record.FirstChild.InnerText),
							((string)ViewState["Disabled"] ?? "").IndexOf("," + record.FirstChild.InnerText + ",") != -1 ? " disabled" : "");
					// Cell InnerText is written as is. This lets the XML carry links such as the
					// department-name anchors the list tests look for.
					for (int i = Identify; i < record.ChildNodes.Count; i++)
						writer.Write("<td>{0}</td>", record.ChildNodes[i].InnerText);
					writer.Write("</tr>");
				}
			}
			// This is ceiling division: 45 records at 40 per page gives (45+39)/40 = 2 pages, and
			// 0 records gives 0 pages.
			int pages = (RecordCount + PageSize - 1) / PageSize;
			writer.Write("</table><div class=\"pager\">共 {0} 条，第 {1}/{2} 页 ", RecordCount, PageNo, pages);
			for (int i = 1; i <= pages; i++)
				writer.Write(i == PageNo ? "<b>{0}</b> " : "<a href=\"{1}\">{0}</a> ", i, Page.ClientScript.GetPostBackClientHyperlink(this, "page:" + i));
			writer.Write("</div>");
		}
	}
}
