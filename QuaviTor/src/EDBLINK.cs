using Elevate.ElevateDB.Data;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

// Extended methods to streamline EDB use within the ZaldaLor
internal static class EDBLINK
{
    static EDBConnection conn = new EDBConnection();

    /// <summary>
    /// Ensures the conn variable is cleared and that connection is completely open for use
    /// </summary>
    public static void StartConnection()
    {
        if (conn?.State == System.Data.ConnectionState.Open) { return; } // if the connection is already open no need to do anything with it
        else // Otherwise clear and open anew
        {
            conn = new EDBConnection("CHARSET=ANSI;TYPE=Remote;PORT=12010;HOST=" + File.ReadAllText(@"C:\3s\ShootPro\Data\Server_HostName.txt").Trim() + ";UID=software;PWD=<password>;PING=true;PINGINTERVAL=60;DATABASE=ShootProData;READONLY=FALSE;");
            conn.Open();
        }
    }
    /// <summary>
    /// This method removes the current EDBConnection
    /// </summary>
    public static void EndConnection() { conn.Close(); conn = null; }
    /// <summary>
    /// This method executes an instruction on the EDB connection
    /// </summary>
    /// <param name="CMD">Command to be executed</param>
    public static void ExecuteQuery(string CMD)
    {
        StartConnection();
        var Query = new EDBCommand(CMD, conn);
        Query.ExecuteNonQuery();
    }
    /// <summary>
    /// This method returns a DataReader for a provided EDB Query
    /// </summary>
    /// <param name="CMD">EDB Query string to be executed</param>
    /// <returns>DataReader constructed from the Query</returns>
    public static DbDataReader GetReader(string CMD)
    {
        StartConnection();
        var Query = new EDBCommand(CMD, conn);
        return Query.ExecuteReader();
    }
    /// <summary>
    /// This method attempts to convert the information within a DataReader into a string[] row
    /// </summary>
    /// <param name="reader">DataReader to be converted</param>
    /// <returns>string[] array of values for that row</returns>
    public static string[] RowToArray(DbDataReader reader)
    {
        List<string> rowarray = new List<string>();
        reader.Read();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            rowarray.Add(reader[i].ToString());
        }
        return rowarray.ToArray();
    }
    /// <summary>
    /// This method attempts to use a DataReader to convert a column into a string[] array
    /// </summary>
    /// <param name="reader">DataReader used to read the column</param>
    /// <param name="index">Zero based index of the column</param>
    /// <returns>string[] array of the column values from the DataReader</returns>
    public static string[] GetColumnValues(DbDataReader reader, int index = 0)
    {
        List<string> columnvalues = new List<string>();
        while (reader.Read())
        {
            columnvalues.Add(reader[index].ToString());
        }
        return columnvalues.ToArray();
    }
    /// <summary>
    /// This method attempts to combine the totals of a column through a datareader
    /// </summary>
    /// <param name="reader">DataReader used to read the column</param>
    /// <param name="index">Zero based index</param>
    public static decimal GetColumnTotals(DbDataReader reader, int index = 0)
    {
        decimal start = 0.00M;
        string[] data = GetColumnValues(reader, index);
        foreach (string sItem in data)
        {
            string item = sItem?.Replace(" ", "").Replace("$", "");
            if (item == null) 
            {
                item = "0.00";
            }
            if (item == "" || item == null) continue;
            start += decimal.Parse(item);
        }
        return start;
    }
    /// <summary>
    /// This method is used to access a one column datareader with a single row and return the single row value
    /// </summary>
    /// <param name="reader">Dataread to read from</param>
    /// <param name="idx">Not used, the first column is always returned</param>
    /// <returns>The value of the first column of the next row</returns>
    public static string GetSingleValue(DbDataReader reader, int idx = 0) { return RowToArray(reader)[0]; }
}
