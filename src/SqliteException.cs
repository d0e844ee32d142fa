/*
 * Exception type that only passes its message to System.Exception.
 */
using System;

#pragma warning disable 1591

public class SqliteException : Exception
{
    public SqliteException(string message) : base(message)
    {
    }
}
