/*
 * Loads the rows of fuben_area.txt into a Hashtable of Tab_FubenArea records, keyed by the integer
 * row key. LoadTable hands the file name and the SerializableTable callback to
 * DataTable.ReaderPList, together with the caller's table. For each row, SerializableTable checks
 * the key and the column count, converts the numeric columns, builds a fresh record and adds it.
 * Records expose only read-only properties, so their values are fixed once parsed.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_FubenArea : ITableOperate
	{
		/// <summary>
		/// Column positions within a row. INVLAID_INDEX is -1, so ID_NAME is 0 and ID_CITYID_END is
		/// 8. MAX_RECORD, 9, is the column count every row must have. Reordering members changes
		/// which column each field reads.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_NAME,
			ID_RESOURCE_BG,
			ID_RESOURCE_PREFAB,
			ID_RESOURCE_JOINT,
			ID_RESOURCE_BASE,
			ID_STORY_BEGIN,
			ID_STORY_END,
			ID_CITYID_BEGIN,
			ID_CITYID_END,
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "fuben_area.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		private int m_CityIDBegin = default(int);
		private int m_CityIDEnd = default(int);
		private int m_Name = default(int);
		private string m_ResourceBG = default(string);
		private string m_ResourceBase = default(string);
		private string m_ResourceJoint = default(string);
		private string m_ResourcePrefab = default(string);
		private int m_StoryBegin = default(int);
		private int m_StoryEnd = default(int);
		public int CityIDBegin {
			get{ return m_CityIDBegin; }
		}
		public int CityIDEnd {
			get{ return m_CityIDEnd; }
		}
		public int Name {
			get{ return m_Name; }
		}
		public string ResourceBG {
			get{ return m_ResourceBG; }
		}
		public string ResourceBase {
			get{ return m_ResourceBase; }
		}
		public string ResourceJoint {
			get{ return m_ResourceJoint; }
		}
		public string ResourcePrefab {
			get{ return m_ResourcePrefab; }
		}
		public int StoryBegin {
			get{ return m_StoryBegin; }
		}
		public int StoryEnd {
			get{ return m_StoryEnd; }
		}
		
		/// <summary>
		/// Never returns false: a failed read throws instead, so true is the only value a caller
		/// can see.
		/// </summary>
		public bool LoadTable(System.Collections.Hashtable _tab){
			if(!DataTable.ReaderPList(this.GetInstanceFile(), new DataTable.SerializableTable(this.SerializableTable), _tab))
				throw TableException.ErrorReader("Load File{0} Fail!!!",GetInstanceFile());
			return true;
		}

		/// <summary>
		/// 对单个数据源
		/// </summary>
		/// <param name="valuesList">Values list.</param>
		/// <param name="_hash">Hash.</param>
		public void SerializableTable(System.Collections.ArrayList valuesList, string skey,
			System.Collections.Hashtable _hash) {
			if(string.IsNullOrEmpty(skey))
				throw TableException.ErrorReader("Read File{0} as key is Empty Fail!!!",GetInstanceFile());
			if (valuesList.Count != (int)_ID.MAX_RECORD)
				throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}",GetInstanceFile(),_ID.MAX_RECORD,valuesList.Count);
			// Convert.ToInt32 throws FormatException for a key that is not an integer. The Add
			// below throws ArgumentException when two rows share a key.
			int keyName = System.Convert.ToInt32(skey);
			// Each row gets its own new instance. The instance LoadTable was called on only drives
			// the load and keeps its default fields.
			Tab_FubenArea newtab = new Tab_FubenArea();
			newtab.m_CityIDBegin = System.Convert.ToInt32(valuesList[(int)_ID.ID_CITYID_BEGIN] as string);
			newtab.m_CityIDEnd = System.Convert.ToInt32(valuesList[(int)_ID.ID_CITYID_END] as string);
			newtab.m_Name = System.Convert.ToInt32(valuesList[(int)_ID.ID_NAME] as string);
			newtab.m_ResourceBG = valuesList[(int)_ID.ID_RESOURCE_BG] as string;
			newtab.m_ResourceBase = valuesList[(int)_ID.ID_RESOURCE_BASE] as string;
			newtab.m_ResourceJoint = valuesList[(int)_ID.ID_RESOURCE_JOINT] as string;
			newtab.m_ResourcePrefab = valuesList[(int)_ID.ID_RESOURCE_PREFAB] as string;
			newtab.m_StoryBegin = System.Convert.ToInt32(valuesList[(int)_ID.ID_STORY_BEGIN] as string);
			newtab.m_StoryEnd = System.Convert.ToInt32(valuesList[(int)_ID.ID_STORY_END] as string);
			_hash.Add(keyName, newtab);
		}
	}
}
