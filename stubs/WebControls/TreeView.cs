// Stand-in for Microsoft.Web.UI.WebControls, the old IE tree control that no registry serves: only
// the members the department pages call. It renders real nested HTML: each node a div carrying its
// ID and Type, a toggle, a check box with the node's ID where CheckBox is set (ticking it runs the
// tree's oncheck attribute), a link to NavigateUrl in Target, and its children shown or hidden by
// Expanded. Opening a node runs the tree's onexpand attribute with the node as this.
namespace Microsoft.Web.UI.WebControls
{
	using System.Collections.Generic;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class CssCollection
	{
		public string CssText { get; set; }
	}

	public class TreeNode
	{
		internal TreeNodeCollection Owner;
		private TreeNodeCollection nodes;
		private CssCollection defaultStyle = new CssCollection();

		public TreeNode()
		{
			nodes = new TreeNodeCollection(this);
		}

		public string ID { get; set; }
		public string Text { get; set; }
		public string NodeData { get; set; }
		public string Type { get; set; }
		public string NavigateUrl { get; set; }
		public string Target { get; set; }
		public bool CheckBox { get; set; }
		public bool Expanded { get; set; }
		public TreeNodeCollection Nodes { get { return nodes; } }
		public CssCollection DefaultStyle { get { return defaultStyle; } }

		/// <summary>
		/// The node's path of positions from the tree's top, e.g. "0.1.2".
		/// </summary>
		public string GetNodeIndex()
		{
			string index = Owner.IndexOf(this).ToString();
			return Owner.Parent == null ? index : Owner.Parent.GetNodeIndex() + "." + index;
		}
	}

	public class TreeNodeCollection : List<TreeNode>
	{
		internal TreeNode Parent;

		public TreeNodeCollection(TreeNode parent)
		{
			Parent = parent;
		}

		public new void Add(TreeNode node)
		{
			node.Owner = this;
			base.Add(node);
		}
	}

	public class TreeView : WebControl
	{
		private const string Script = "<style>.tvc{margin-left:16px}.tvs>a{background:#cde}.tvt{display:inline-block;width:12px;cursor:pointer}</style><script>"
			+ "function TreeView_Toggle(n){var c=n.lastChild,o=c.style.display=='none',t=n.closest('[onexpand]');if(!c.firstChild)return;"
			+ "c.style.display=o?'':'none';n.firstChild.innerHTML=o?'-':'+';if(o&&t)new Function(t.getAttribute('onexpand')).call(n);}"
			+ "function TreeView_Add(n,id,text,url,target,type){var d=document.createElement('div');d.id=id;d.className='tvn';d.setAttribute('type',type);"
			+ "d.innerHTML='<span class=\"tvt\" onclick=\"TreeView_Toggle(this.parentNode)\">'+(type=='0'?'+':'')+'</span><a></a><div class=\"tvc\" style=\"display:none\">'+(type=='0'?'<div></div>':'')+'</div>';"
			+ "var a=d.children[1];a.href=url;a.target=target;a.textContent=text;n.lastChild.appendChild(d);}</script>";
		private TreeNodeCollection nodes = new TreeNodeCollection(null);

		public TreeView() : base(HtmlTextWriterTag.Div)
		{
		}

		public TreeNodeCollection Nodes { get { return nodes; } }
		public string SelectedNodeIndex { get; set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write(Script);
			RenderNodes(writer, nodes, "");
		}

		private void RenderNodes(HtmlTextWriter writer, TreeNodeCollection list, string prefix)
		{
			for (int i = 0; i < list.Count; i++)
			{
				TreeNode node = list[i];
				string index = prefix + i;
				writer.Write("<div id=\"{0}\" type=\"{1}\" class=\"tvn{2}\"><span class=\"tvt\" onclick=\"TreeView_Toggle(this.parentNode)\">{3}</span>",
					HttpUtility.HtmlAttributeEncode(node.ID), HttpUtility.HtmlAttributeEncode(node.Type), index == SelectedNodeIndex ? " tvs" : "",
					node.Nodes.Count == 0 ? "" : (node.Expanded ? "-" : "+"));
				if (node.CheckBox)
					writer.Write("<input type=\"checkbox\" value=\"{0}\" onclick=\"{1}\">", HttpUtility.HtmlAttributeEncode(node.ID), HttpUtility.HtmlAttributeEncode(Attributes["oncheck"]));
				writer.Write("<a{0}{1} style=\"{2}\">{3}</a><div class=\"tvc\"{4}>",
					string.IsNullOrEmpty(node.NavigateUrl) ? "" : " href=\"" + HttpUtility.HtmlAttributeEncode(node.NavigateUrl) + "\"",
					string.IsNullOrEmpty(node.Target) ? "" : " target=\"" + HttpUtility.HtmlAttributeEncode(node.Target) + "\"",
					HttpUtility.HtmlAttributeEncode(node.DefaultStyle.CssText), node.Text, node.Expanded ? "" : " style=\"display:none\"");
				RenderNodes(writer, node.Nodes, index + ".");
				writer.Write("</div></div>");
			}
		}
	}
}
