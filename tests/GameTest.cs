using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the start does, on a fresh save folder, and presses buttons as typed commands.</summary>
public abstract class GameTest
{
    protected static void Start(string scene = "Loading") => Program.Start(Directory.CreateTempSubdirectory().FullName, scene);

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Execute(line);
        }
    }

    /// <summary>A new game, then the named scene.</summary>
    protected static void StartNewGame(string scene = "Loading")
    {
        Start();
        Run("GameManager.ResetUserData", "GameManager.LoadScene " + scene);
    }

    protected static GameObject Object(string name) => Host.objects.First(o => o.name == name);

    protected static string Text(string name) => Object(name).GetComponent<Text>().text;

    protected static bool Active(string name) => Object(name).activeInHierarchy;

    /// <summary>Runs SQL on the save's database, $value bound to value; gives the first column of the first row.</summary>
    protected static string Sql(string sql, object value = null)
    {
        using SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "Game.db"));
        connection.Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        command.Parameters.AddWithValue("$value", value ?? "");
        return command.ExecuteScalar()?.ToString();
    }

    protected static int Int(string sql, object value = null) => int.Parse(Sql(sql, value));

    protected static string Owned(string position) => Sql("SELECT Name FROM PlayerList WHERE Owned = 'Y' AND Position = $value", position);

    protected static string Player(string column, string name) => Sql("SELECT " + column + " FROM PlayerList WHERE Name = $value", name);

    /// <summary>Seeds the engine's Random so that the next draw, as the game makes it, comes out as wanted.</summary>
    protected static void Fix(Func<int> draw, int wanted)
    {
        int seed = 0;
        for (Random.InitState(seed); draw() != wanted; Random.InitState(++seed))
        {
        }
        Random.InitState(seed);
    }

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
