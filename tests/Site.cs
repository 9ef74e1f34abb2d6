using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using DalreBex.IDAL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreBex.Web.Departments.Tests
{
	/// <summary>
	/// A browser's session on the running site, and the database it works on.
	/// </summary>
	public class Site
	{
		private static readonly string root = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/";
		private HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

		/// <summary>
		/// wang, whose IOA_Company role grants 技术部 alone, with the SysMenu menu.
		/// </summary>
		public const string Wang = "insert into UsersInfo values ('wang', '王五', 0); insert into Roles values (2, '技术', 'IOA_Company');"
			+ "insert into RoleUsers values (2, 'wang'); insert into RoleDepts values (2, '4'); insert into RoleMenus values (2, 'SysMenu')";

		public HttpStatusCode Status;
		public string Html;

		/// <summary>
		/// A new session on a database laid afresh, signed in as user unless it is null.
		/// </summary>
		public Site(string user)
		{
			Exec(File.ReadAllText("../../db/schema.sql") + File.ReadAllText("../../db/seed.sql"));
			if (user != null)
				SignIn(user);
		}

		public string SignIn(string user)
		{
			return Get("stubs/SignIn.aspx?user=" + user);
		}

		public string Get(string url)
		{
			return Read(client.GetAsync(root + url).Result);
		}

		/// <summary>
		/// Posts the form of the page last read back to url, with its fields changed by fields.
		/// </summary>
		public string Post(string url, params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
			{
				string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type");
				if (name != null && type != "submit" && type != "button" && type != "checkbox")
					form[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
			}
			for (int i = 0; i < fields.Length; i += 2)
				form[fields[i]] = fields[i + 1];
			return Read(client.PostAsync(root + url, new FormUrlEncodedContent(form)).Result);
		}

		public string PostBody(string url, string body)
		{
			return Read(client.PostAsync(root + url, new StringContent(body)).Result);
		}

		private string Read(HttpResponseMessage response)
		{
			Status = response.StatusCode;
			Html = response.Content.ReadAsStringAsync().Result;
			Assert.DoesNotContain("Exception", Html);
			return Html;
		}

		private static string Attribute(string tag, string name)
		{
			Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		public static void Exec(string sql)
		{
			DBOperator db = DBOperatorFactory.GetDBOperator();
			db.ExecSQLReInt(sql);
			Assert.False(db.IsError, db.ErrorMessage);
		}

		public static string Scalar(string sql)
		{
			return string.Join(",", Array.ConvertAll(DBOperatorFactory.GetDBOperator().ExecSQLReDataTable(sql).Select(), row => row[0].ToString()));
		}
	}
}
