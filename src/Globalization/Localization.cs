/*
 * Reads strings from resources embedded in the given type's assembly, in the culture stored in the
 * current session under "culture".
 */
namespace DalreBex.Globalization
{
	using System;
	using System.Globalization;
	using System.Resources;
	using System.Web;

	/// <summary>
	/// 按会话的语言（Session["culture"]）读取嵌入的资源。
	/// </summary>
	public class Localization
	{
		private ResourceManager resources;

		public Localization(string baseName, Type type)
		{
			resources = new ResourceManager(baseName, type.Assembly);
		}

		public string GetString(string key)
		{
			return resources.GetString(key, (CultureInfo)HttpContext.Current.Session["culture"]);
		}
	}
}
