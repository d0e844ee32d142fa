// Replacement for the EasySQLiteManager database component (not the original): a component over Microsoft.Data.Sqlite
// with only the members that the game's scripts call. It opens <persistentDataPath>/<databaseName>.db, first creating
// it from the shipped script data/<databaseName>.sql when the file isn't there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class EasySQLiteManager : MonoBehaviour
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKey : Attribute
    {
    }

    public string databaseName;

    public void ExecuteNonQuery(string sql) => Run(sql, null, command => command.ExecuteNonQuery());

    /// <summary>The first column of the first row as text, null when there is no row.</summary>
    public string SelectString(string sql) => Run(sql, null, command => command.ExecuteScalar()?.ToString());

    /// <summary>The first column of the first row as a number, 0 when there is no row.</summary>
    public int SelectInt(string sql) => Run(sql, null, command => Convert.ToInt32(command.ExecuteScalar() ?? 0));

    /// <summary>The first column of every row, as text.</summary>
    public List<string> ExecuteSelectString(string sql) => Rows(sql, reader => reader.GetValue(0).ToString());

    /// <summary>One T per row, each column set on the property of that name, case ignored.</summary>
    public List<T> Select<T>(string sql) where T : new() => Rows(sql, reader =>
    {
        T row = new T();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && !reader.IsDBNull(i))
            {
                property.SetValue(row, Convert.ChangeType(reader.GetValue(i), property.PropertyType));
            }
        }
        return row;
    });

    public bool ExistTable<T>() => Run("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = $name", new { name = typeof(T).Name }, command => Convert.ToInt32(command.ExecuteScalar())) > 0;

    public void Insert<T>(T item) => Run("INSERT INTO \"" + typeof(T).Name + "\" (" + string.Join(", ", Columns<T>()) + ") VALUES (" + string.Join(", ", Columns<T>().Select(c => "$" + c)) + ")", item, command => command.ExecuteNonQuery());

    public void UpdateRecord<T>(T item) => Run("UPDATE \"" + typeof(T).Name + "\" SET " + string.Join(", ", Columns<T>().Select(c => c + " = $" + c)) + " WHERE " + Key<T>() + " = $" + Key<T>(), item, command => command.ExecuteNonQuery());

    public void Delete<T>(T item) => Run("DELETE FROM \"" + typeof(T).Name + "\" WHERE " + Key<T>() + " = $" + Key<T>(), item, command => command.ExecuteNonQuery());

    static IEnumerable<string> Columns<T>() => typeof(T).GetProperties().Select(p => p.Name);

    static string Key<T>() => typeof(T).GetProperties().First(p => p.IsDefined(typeof(PrimaryKey))).Name;

    List<TRow> Rows<TRow>(string sql, Func<SqliteDataReader, TRow> read) => Run(sql, null, command =>
    {
        List<TRow> rows = new List<TRow>();
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            rows.Add(read(reader));
        }
        return rows;
    });

    /// <summary>Runs one command, the properties of values bound as its $parameters; SQLite's errors surface as SqliteException.</summary>
    TResult Run<TResult>(string sql, object values, Func<SqliteCommand, TResult> work)
    {
        try
        {
            using SqliteConnection connection = Open();
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (PropertyInfo property in values?.GetType().GetProperties() ?? new PropertyInfo[0])
            {
                command.Parameters.AddWithValue("$" + property.Name, property.GetValue(values) ?? DBNull.Value);
            }
            return work(command);
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new global::SqliteException(e.Message);
        }
    }

    SqliteConnection Open()
    {
        string path = Path.Combine(Application.persistentDataPath, databaseName + ".db");
        bool create = !File.Exists(path);
        SqliteConnection connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
        if (create)
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", databaseName + ".sql"));
            command.ExecuteNonQuery();
        }
        return connection;
    }
}
