/*
 * Maps rows of a SQLite table to DynamicItem objects through an EasySQLiteManager. Start checks
 * that the table exists, reloads list and sizes countList to match it, then logs one value from a
 * raw query. The other methods wrap create, insert, delete and update calls; InsertRecord builds a
 * row from the three text fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoEasySQLiteDynamicController : MonoBehaviour {

	public EasySQLiteManager dynamicDB;

	private string[] countList;

	private List<DynamicItem> list;

	private string itemName=string.Empty;
	private string count=string.Empty;
	private string id=string.Empty;

	private class DynamicItem{
		[EasySQLiteManager.PrimaryKey]
		public int id { get; set; }
		public string name { get; set; }
		public int count { get; set; }
	}

	void Start () {
		if (!dynamicDB.ExistTable<DynamicItem> ()) {
			Debug.Log ("can't find table");
		}

		UpdateList ();
		string name = dynamicDB.SelectString ("SELECT Name FROM PlayerList WHERE Potential = '93'");
		Debug.Log (name);
	}

	private void CreateTable(){
		string sql = "CREATE TABLE \"DynamicItem\" (\"id\" INTEGER PRIMARY KEY NOT NULL, \"name\" Text,\"count\" INTEGER)";
		dynamicDB.ExecuteNonQuery (sql);
	}

	private void InsertRecord(){
		DynamicItem item = new DynamicItem ();
		// int.Parse throws on empty or non-numeric text, so id and count must already hold
		// integers before this runs.
		item.id = int.Parse (id);
		item.name = itemName;
		item.count = int.Parse (count);

		dynamicDB.Insert<DynamicItem> (item);
	}

	private void DeleteRecord(DynamicItem item){
		dynamicDB.Delete<DynamicItem> (item);
	}

	private void UpdateRecord(DynamicItem item){
		dynamicDB.UpdateRecord<DynamicItem> (item);
	}

	private List<DynamicItem> QueryRecord(){
		return dynamicDB.Select<DynamicItem> ("SELECT * FROM DynamicItem");
	}

	private void Clear(){
		id = string.Empty;
		itemName = string.Empty;
		count = string.Empty;
	}

	private void UpdateList(){
		list = QueryRecord ();

		// Gives one slot per loaded row, each starting null: three rows give an array of three
		// null entries.
		countList = new string[list.Count];
	}
}
