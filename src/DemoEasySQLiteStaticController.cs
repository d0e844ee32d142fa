/*
 * Draws every row of the Item table as a three-column grid with Unity's immediate-mode GUI,
 * querying the database again on each OnGUI call.
 */
using UnityEngine;
using System.Collections.Generic;


public class DemoEasySQLiteStaticController : MonoBehaviour {

	public class Item {
		[EasySQLiteManager.PrimaryKey]
		public int id { get; set; }
		public string name { get; set; }
		public int count { get; set; }
	}

	public EasySQLiteManager staticDB;

	public void OnGUI(){
		GUI.Box(new Rect(30, 25, 400, 450), string.Empty);
		GUI.Box(new Rect(50, 40, 360, 30), string.Empty);
		GUI.Label(new Rect(60, 45, 100, 20), "Id Number   |");
		GUI.Label(new Rect(160, 45 , 100, 20), "Item Name  ");
		GUI.Label(new Rect(300, 45, 100, 20), "|       Stocks  ");
		
		// Rects drawn inside this group are relative to its origin, which sits 160 pixels left of
		// and 235 above screen centre.
		GUI.BeginGroup(new Rect(Screen.width / 2 - 160,Screen.height / 2 - 235,1000 , 1000));
		List<Item> query = staticDB.Select<Item> ("Select * from Item ");

		for (int i = 0; i < query.Count; ++i) {   
			// Each row steps down 22 pixels, so i = 2 draws at y = 44.
			GUI.Label (new Rect (1, (0 + i * 22), 100, 20), query[i].id.ToString ());
			GUI.Label (new Rect (80, (0 + i * 22), 100, 20), query[i].name);
			GUI.Label (new Rect (260, (0 + i * 22), 150, 20), query[i].count.ToString());
		}
		GUI.EndGroup();
	}
}
