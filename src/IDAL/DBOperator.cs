/*
 * Provides database access for the program. The factory returns a new PgOperator on each call, and
 * the three Exec methods differ only in how Run's command is executed. Run opens a fresh
 * connection for each statement and binds values as @p0, @p1 and so on. It records any exception
 * in IsError and ErrorMessage instead of throwing, so callers read IsError right after the call
 * they care about.
 */
namespace DalreBex.IDAL
{
	using System;
	using System.Configuration;
	using System.Data;
	using System.Text.RegularExpressions;
	using Npgsql;
	using NpgsqlTypes;

	/// <summary>
	/// 数据库操作接口。values 依次对应 SQL 中的 @p0、@p1……；语句失败时不抛出异常，
	/// 由 IsError 与 ErrorMessage 说明原因。
	/// </summary>
	public interface DBOperator
	{
		bool IsError { get; }
		string ErrorMessage { get; }
		DataSet ExecSQLReDataSet(string sql, params object[] values);
		DataTable ExecSQLReDataTable(string sql, params object[] values);
		int ExecSQLReInt(string sql, params object[] values);
	}

	public class DBOperatorFactory
	{
		public static DBOperator GetDBOperator()
		{
			return new PgOperator();
		}
	}

	/// <summary>
	/// PostgreSQL 上的实现，连接串取自 Web.config 的 DalreBex。
	/// </summary>
	public class PgOperator : DBOperator
	{
		/// <summary>
		/// Rewrites a leading "select top n" into a trailing limit, so "select top 5 * from T"
		/// becomes "select * from T limit 5".
		/// </summary>
		private static readonly Regex top = new Regex(@"^\s*select\s+top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private bool isError;
		private string errorMessage = "";

		public bool IsError { get { return isError; } }
		public string ErrorMessage { get { return errorMessage; } }

		public DataSet ExecSQLReDataSet(string sql, params object[] values)
		{
			DataSet ds = new DataSet();
			Run(sql, values, delegate(NpgsqlCommand cmd) { new NpgsqlDataAdapter(cmd).Fill(ds); });
			return ds;
		}

		public DataTable ExecSQLReDataTable(string sql, params object[] values)
		{
			DataTable tb = new DataTable();
			Run(sql, values, delegate(NpgsqlCommand cmd) { new NpgsqlDataAdapter(cmd).Fill(tb); });
			return tb;
		}

		public int ExecSQLReInt(string sql, params object[] values)
		{
			int count = 0;
			Run(sql, values, delegate(NpgsqlCommand cmd) { count = cmd.ExecuteNonQuery(); });
			return count;
		}

		private void Run(string sql, object[] values, Action<NpgsqlCommand> action)
		{
			// Error state is reset on each call, so it describes only the last statement.
			isError = false;
			errorMessage = "";
			try
			{
				using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DalreBex"].ConnectionString))
				using (NpgsqlCommand cmd = new NpgsqlCommand(top.Replace(sql, "select $2 limit $1"), conn))
				{
					for (int i = 0; i < values.Length; i++)
					{
						// Strings are sent untyped so the server infers their type from the SQL,
						// letting one string compare with numeric or varchar columns.
						if (values[i] is string)
							cmd.Parameters.Add(new NpgsqlParameter("p" + i, NpgsqlDbType.Unknown) { Value = values[i] });
						else
							cmd.Parameters.AddWithValue("p" + i, values[i]);
					}
					conn.Open();
					action(cmd);
				}
			}
			catch (Exception ex)
			{
				isError = true;
				errorMessage = ex.Message;
			}
		}
	}
}
