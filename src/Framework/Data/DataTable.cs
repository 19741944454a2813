/*
 * Loads tab-separated text tables from Resources into static Hashtables on first request and
 * serves rows from them by integer id. A Get* accessor returns its cache when it has entries.
 * Otherwise it creates a Tab_* instance whose LoadTable calls ReaderPList. ReaderPList reads the
 * file, splits each line and hands the key and values to the Tab_* callback, which builds a row
 * object and adds it to that same Hashtable. The ByID methods call their accessor first, so a
 * lookup also triggers loading.
 */
using Framework.Resource;
using System;
using System.Collections;
using UnityEngine;

namespace Framework.Data {
	[Serializable]
	public class DataTable {
		/// <summary>
		/// ReaderPList invokes this callback once per non-empty line, passing the columns after the
		/// first, the first column as key, and the table to fill.
		/// </summary>
		public delegate void SerializableTable(System.Collections.ArrayList valuesList, string skey, System.Collections.Hashtable _hash);
		public static bool IsLoadFromLocal = false;
	    #region TableData
		/// <summary>
		/// These caches are static and shared. An empty table counts as not loaded, so a file with
		/// no rows is read again on every accessor call.
		/// </summary>
		private static Hashtable g_BallgameGuide = new Hashtable();
		private static Hashtable g_FubenArea = new Hashtable();
		private static Hashtable g_FubenBarrier = new Hashtable();
		private static Hashtable g_FubenCity = new Hashtable();
		private static Hashtable g_FubenMap = new Hashtable();
		private static Hashtable g_Gift = new Hashtable();
		private static Hashtable g_GuideInfo = new Hashtable();
		private static Hashtable g_Item = new Hashtable();
		private static Hashtable g_Language = new Hashtable();
		private static Hashtable g_Shop = new Hashtable();
	    #endregion TableData
		
		/// <summary>
		/// Only the part before the first dot is used, so "ballgame_guide.txt" loads the Resources
		/// asset "TableData/ballgame_guide".
		/// </summary>
		public static bool ReaderPList(string xmlFile, SerializableTable _fun, Hashtable _hash)
		{
			string[] xmlName = xmlFile.Split('.');
			//从本地载入
			//读文件
			
			string resPath = "TableData/" + xmlName[0];
			string tx = Game.Resource.LoadTextSync(resPath);
			
			//只是分隔符不一样而已
			string[] lns = tx.Split('\n');
			// Lines are split on '\n' only, so a file with CRLF endings keeps a trailing '\r' on
			// the last field of each line.
			foreach (string t in lns)//每一行
			{
				if (string.IsNullOrEmpty(t))
				{
					continue;
				}
				
				string[] fields = t.Split(new char[]{'\t'});
				if (fields.Length == 0)
				{
					continue;
				}
				else
				{
					string skey = fields[0];
					// An empty first column stops reading and returns false. Rows already added
					// stay in the table, and the Tab_* LoadTable turns the false into an
					// exception.
					if (string.IsNullOrEmpty(skey))
					{
						return false;
					}
					ArrayList valueList = new ArrayList();
					// Columns after the key keep their order, so value index 0 is file column 1.
					// Empty columns between tabs stay as empty strings. Example: "3\t10\t20\tx"
					// gives key "3" and values ["10", "20", "x"].
					for (int valueLength = 1; valueLength < fields.Length; valueLength++)
					{
						valueList.Add(fields[valueLength]);
					}
					_fun(valueList, skey, _hash);
				}
				
			}
			return true;
		}

	    #region GetTableData

		#region GetHashTable
	    public static Hashtable GetBallgameGuide() {
	        // Count serves as the loaded flag. On a miss, LoadTable fills g_BallgameGuide in
	        // place, so the same object is returned either way. The other accessors follow the
	        // same pattern.
	        if (g_BallgameGuide.Count != 0) {
	            return g_BallgameGuide;
	        }
	        else {
	            Tab_BallgameGuide _Tab_BallgameGuide = new Tab_BallgameGuide();
                _Tab_BallgameGuide.LoadTable(g_BallgameGuide);
				return g_BallgameGuide;
	        }
	    }
	
	    public static Hashtable GetFubenArea() {
	        if (g_FubenArea.Count != 0) {
	            return g_FubenArea;
	        }
	        else {
	            Tab_FubenArea _Tab_FubenArea = new Tab_FubenArea();
                _Tab_FubenArea.LoadTable(g_FubenArea);
				return g_FubenArea;
	        }
	    }
	
	    public static Hashtable GetFubenBarrier() {
	        if (g_FubenBarrier.Count != 0) {
	            return g_FubenBarrier;
	        }
	        else {
	            Tab_FubenBarrier _Tab_FubenBarrier = new Tab_FubenBarrier();
                _Tab_FubenBarrier.LoadTable(g_FubenBarrier);
				return g_FubenBarrier;
	        }
	    }
	
	    public static Hashtable GetFubenCity() {
	        if (g_FubenCity.Count != 0) {
	            return g_FubenCity;
	        }
	        else {
	            Tab_FubenCity _Tab_FubenCity = new Tab_FubenCity();
                _Tab_FubenCity.LoadTable(g_FubenCity);
				return g_FubenCity;
	        }
	    }
	
	    public static Hashtable GetFubenMap() {
	        if (g_FubenMap.Count != 0) {
	            return g_FubenMap;
	        }
	        else {
	            Tab_FubenMap _Tab_FubenMap = new Tab_FubenMap();
                _Tab_FubenMap.LoadTable(g_FubenMap);
				return g_FubenMap;
	        }
	    }
	
	    public static Hashtable GetGift() {
	        if (g_Gift.Count != 0) {
	            return g_Gift;
	        }
	        else {
	            Tab_Gift _Tab_Gift = new Tab_Gift();
                _Tab_Gift.LoadTable(g_Gift);
				return g_Gift;
	        }
	    }
	
	    public static Hashtable GetGuideInfo() {
	        if (g_GuideInfo.Count != 0) {
	            return g_GuideInfo;
	        }
	        else {
	            Tab_GuideInfo _Tab_GuideInfo = new Tab_GuideInfo();
                _Tab_GuideInfo.LoadTable(g_GuideInfo);
				return g_GuideInfo;
	        }
	    }
	
	    public static Hashtable GetItem() {
	        if (g_Item.Count != 0) {
	            return g_Item;
	        }
	        else {
	            Tab_Item _Tab_Item = new Tab_Item();
                _Tab_Item.LoadTable(g_Item);
				return g_Item;
	        }
	    }
	
	    public static Hashtable GetLanguage() {
	        if (g_Language.Count != 0) {
	            return g_Language;
	        }
	        else {
	            Tab_Language _Tab_Language = new Tab_Language();
                _Tab_Language.LoadTable(g_Language);
				return g_Language;
	        }
	    }
	
	    public static Hashtable GetShop() {
	        if (g_Shop.Count != 0) {
	            return g_Shop;
	        }
	        else {
	            Tab_Shop _Tab_Shop = new Tab_Shop();
                _Tab_Shop.LoadTable(g_Shop);
				return g_Shop;
	        }
	    }
		#endregion GetHashTable
		
		/// <summary>
		/// File names with extension, in the same form the loaders pass to ReaderPList. A new list
		/// is built on every call.
		/// </summary>
		public static ArrayList GetAllTableName() {
	        ArrayList _Names = new ArrayList();
	        _Names.Add("ballgame_guide.txt");
	        _Names.Add("fuben_area.txt");
	        _Names.Add("fuben_barrier.txt");
	        _Names.Add("fuben_city.txt");
	        _Names.Add("fuben_map.txt");
	        _Names.Add("gift.txt");
	        _Names.Add("guide_info.txt");
	        _Names.Add("item.txt");
	        _Names.Add("language.txt");
	        _Names.Add("shop.txt");
	        return _Names;
	    }
		
	    #region GetByID

	    /// <summary>
	    /// Keys are boxed ints produced by Convert.ToInt32 of the first column, so the id must be
	    /// an int to match. A missing id gives null.
	    /// </summary>
	    public static Tab_BallgameGuide GetBallgameGuideByID(int nIdex) {
	        if (GetBallgameGuide().ContainsKey(nIdex)) {
	            return (g_BallgameGuide[nIdex] as Tab_BallgameGuide);
	        }
	        return null;
	    }
	
	    public static Tab_FubenArea GetFubenAreaByID(int nIdex) {
	        if (GetFubenArea().ContainsKey(nIdex)) {
	            return (g_FubenArea[nIdex] as Tab_FubenArea);
	        }
	        return null;
	    }
	
	    public static Tab_FubenBarrier GetFubenBarrierByID(int nIdex) {
	        if (GetFubenBarrier().ContainsKey(nIdex)) {
	            return (g_FubenBarrier[nIdex] as Tab_FubenBarrier);
	        }
	        return null;
	    }
	
	    public static Tab_FubenCity GetFubenCityByID(int nIdex) {
	        if (GetFubenCity().ContainsKey(nIdex)) {
	            return (g_FubenCity[nIdex] as Tab_FubenCity);
	        }
	        return null;
	    }
	
	    public static Tab_FubenMap GetFubenMapByID(int nIdex) {
	        if (GetFubenMap().ContainsKey(nIdex)) {
	            return (g_FubenMap[nIdex] as Tab_FubenMap);
	        }
	        return null;
	    }
	
	    public static Tab_Gift GetGiftByID(int nIdex) {
	        if (GetGift().ContainsKey(nIdex)) {
	            return (g_Gift[nIdex] as Tab_Gift);
	        }
	        return null;
	    }
	
	    public static Tab_GuideInfo GetGuideInfoByID(int nIdex) {
	        if (GetGuideInfo().ContainsKey(nIdex)) {
	            return (g_GuideInfo[nIdex] as Tab_GuideInfo);
	        }
	        return null;
	    }
	
	    public static Tab_Item GetItemByID(int nIdex) {
	        if (GetItem().ContainsKey(nIdex)) {
	            return (g_Item[nIdex] as Tab_Item);
	        }
	        return null;
	    }
	
	    public static Tab_Language GetLanguageByID(int nIdex) {
	        if (GetLanguage().ContainsKey(nIdex)) {
	            return (g_Language[nIdex] as Tab_Language);
	        }
	        return null;
	    }
	
	    public static Tab_Shop GetShopByID(int nIdex) {
	        if (GetShop().ContainsKey(nIdex)) {
	            return (g_Shop[nIdex] as Tab_Shop);
	        }
	        return null;
	    }
	    #endregion GetByID
		
	    #endregion GetTableData
	}
}
