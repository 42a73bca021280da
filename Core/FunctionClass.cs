/*
 * Runs SQL text against SQL Server and converts form input for pages. Each data call resolves its
 * connection string through Connection, then opens and disposes its own connection, so calls share
 * no state. GetData feeds BindDropDown and FilterRecords. The string helpers return 0, "" or NULL
 * rather than throw on unreadable input.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web.UI.WebControls;

// A connection string of "" means the site's own ("ConnectionString" in Web.config).
public class FunctionClass
{
    /// <summary>
    /// Both formats are day-first, so 5/3/yyyy and 05/03/yyyy each read as day 5 of month 3.
    /// </summary>
    static readonly string[] UserDateFormats = { "dd/MM/yyyy", "d/M/yyyy" };

    string Connection(string conn)
    {
        return conn == "" ? ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString : conn;
    }

    public DataTable GetData(string sql)
    {
        return GetData("", sql);
    }

    public DataTable GetData(string conn, string sql)
    {
        DataTable dt = new DataTable();
        using (SqlDataAdapter da = new SqlDataAdapter(sql, Connection(conn)))
        {
            // CommandTimeout is in seconds, so a report query may run five minutes before Fill
            // throws.
            da.SelectCommand.CommandTimeout = 300;
            da.Fill(dt);
        }
        return dt;
    }

    public string ExecuteScalarString(string sql)
    {
        return ExecuteScalarString("", sql);
    }

    /// <summary>
    /// A null result (no rows) and DBNull both come back as "".
    /// </summary>
    public string ExecuteScalarString(string conn, string sql)
    {
        using (SqlConnection con = new SqlConnection(Connection(conn)))
        using (SqlCommand cmd = new SqlCommand(sql, con))
        {
            con.Open();
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }

    public int ExecuteCommand(string conn, string sql)
    {
        using (SqlConnection con = new SqlConnection(Connection(conn)))
        using (SqlCommand cmd = new SqlCommand(sql, con))
        {
            con.Open();
            return cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Column 0 gives each item's value and column 1 its text; the placeholder's value is "".
    /// </summary>
    public void BindDropDown(ref DropDownList ddl, string conn, string sql)
    {
        ddl.Items.Clear();
        ddl.Items.Add(new ListItem("--Select--", ""));
        foreach (DataRow row in GetData(conn, sql).Rows)
        {
            ddl.Items.Add(new ListItem(row[1].ToString(), row[0].ToString()));
        }
    }

    /// <summary>
    /// An unknown value leaves the current selection unchanged.
    /// </summary>
    public void SelectValue(ref DropDownList ddl, string value)
    {
        ListItem item = ddl.Items.FindByValue(value);
        if (item != null)
        {
            ddl.ClearSelection();
            item.Selected = true;
        }
    }

    public void SelectDropDown(ref DropDownList ddl, string value)
    {
        SelectValue(ref ddl, value);
    }

    // From 2015, as the pages' own BindYear methods list the years.
    public void BindYear(ref DropDownList ddl)
    {
        // Items are appended, so a second call on the same list repeats the years.
        for (int year = 2015; year <= DateTime.Now.Year; year++)
        {
            ddl.Items.Add(year.ToString());
        }
    }

    /// <summary>
    /// Clone copies only the schema; each matched row is imported as a copy, so dt is left
    /// unchanged.
    /// </summary>
    public DataTable FilterRecords(DataTable dt, string filter)
    {
        DataTable result = dt.Clone();
        foreach (DataRow row in dt.Select(filter))
        {
            result.ImportRow(row);
        }
        return result;
    }

    public int StringToInt(string value)
    {
        int result;
        return int.TryParse(value, out result) ? result : 0;
    }

    public decimal StringToDecimal(string value)
    {
        decimal result;
        // With the invariant culture and NumberStyles.Any, "1,234.50" reads as 1234.50; failure
        // gives 0.
        return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
    }

    // A date typed as dd/MM/yyyy (or read back from the database) as MM/dd/yyyy for SQL; "" when it is no date.
    public string DateToMDY(string value)
    {
        DateTime date;
        // Trim throws on null. Text the day-first formats reject, such as a month-first value read
        // back from the database, falls through to the invariant parse.
        if (DateTime.TryParseExact(value.Trim(), UserDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
            || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }
        return "";
    }

    public string DateToMDYDate(string value)
    {
        return DateToMDY(value);
    }

    // A ready SQL value: the quoted date, or NULL for empty text.
    public string ConvertMdyWithNull(string value)
    {
        string date = DateToMDY(value);
        // Any text DateToMDY cannot read, not only empty text, also gives NULL.
        return date == "" ? "NULL" : "'" + date + "'";
    }
}
