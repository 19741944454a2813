/*
 * Loads gift.txt into a Hashtable of Tab_Gift records keyed by integer row key. Each row holds a
 * money type and amount plus ten item id and item count pairs. SerializableTable splits the pairs
 * into two parallel ten-slot arrays, read through GetItemIDbyIndex and GetItemNumbyIndex. Loading
 * follows the LoadTable to DataTable.ReaderPList to SerializableTable path.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_Gift : ITableOperate
	{
		/// <summary>
		/// The file interleaves items: ID_ITEM_IDk is column 2k and ID_ITEM_NUMk is column 2k+1, so
		/// ID_ITEM_ID1 is 2 and ID_ITEM_NUM10 is 21. MAX_RECORD, 22, is the required count.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_MONEY_TYPE,
			ID_MONEY_NUM,
			ID_ITEM_ID1,
			ID_ITEM_NUM1,
			ID_ITEM_ID2,
			ID_ITEM_NUM2,
			ID_ITEM_ID3,
			ID_ITEM_NUM3,
			ID_ITEM_ID4,
			ID_ITEM_NUM4,
			ID_ITEM_ID5,
			ID_ITEM_NUM5,
			ID_ITEM_ID6,
			ID_ITEM_NUM6,
			ID_ITEM_ID7,
			ID_ITEM_NUM7,
			ID_ITEM_ID8,
			ID_ITEM_NUM8,
			ID_ITEM_ID9,
			ID_ITEM_NUM9,
			ID_ITEM_ID10,
			ID_ITEM_NUM10,
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "gift.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		/// <summary>
		/// Slot i of m_ItemID pairs with slot i of m_ItemNum. Both are filled from the same item
		/// number, i+1.
		/// </summary>
		private int[] m_ItemID = new int[10];
		private int[] m_ItemNum = new int[10];
		private int m_MoneyNum = default(int);
		private int m_MoneyType = default(int);
		/// <summary>
		/// Valid indexes are 0 to 9. Index 10 or -1 returns -1 instead of throwing.
		/// </summary>
		public int GetItemIDbyIndex(int idx){
			if(idx>=0 && idx < 10)
				return m_ItemID[idx];
			return -1;
		}
		/// <summary>
		/// Uses the same 0 to 9 range and -1 result as GetItemIDbyIndex, so the same index gives
		/// the count for that item.
		/// </summary>
		public int GetItemNumbyIndex(int idx){
			if(idx>=0 && idx < 10)
				return m_ItemNum[idx];
			return -1;
		}
		public int MoneyNum {
			get{ return m_MoneyNum; }
		}
		public int MoneyType {
			get{ return m_MoneyType; }
		}
		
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
			// Rejects any row whose value count is not 22 before the fixed column positions are
			// used.
			if (valuesList.Count != (int)_ID.MAX_RECORD)
				throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}",GetInstanceFile(),_ID.MAX_RECORD,valuesList.Count);
			int keyName = System.Convert.ToInt32(skey);
			Tab_Gift newtab = new Tab_Gift();
			// Worked example: slot 3 reads ID_ITEM_ID4, column 8, and its count further down reads
			// ID_ITEM_NUM4, column 9.
			newtab.m_ItemID[0] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID1] as string);
			newtab.m_ItemID[1] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID2] as string);
			newtab.m_ItemID[2] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID3] as string);
			newtab.m_ItemID[3] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID4] as string);
			newtab.m_ItemID[4] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID5] as string);
			newtab.m_ItemID[5] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID6] as string);
			newtab.m_ItemID[6] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID7] as string);
			newtab.m_ItemID[7] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID8] as string);
			newtab.m_ItemID[8] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID9] as string);
			newtab.m_ItemID[9] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_ID10] as string);

			newtab.m_ItemNum[0] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM1] as string);
			newtab.m_ItemNum[1] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM2] as string);
			newtab.m_ItemNum[2] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM3] as string);
			newtab.m_ItemNum[3] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM4] as string);
			newtab.m_ItemNum[4] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM5] as string);
			newtab.m_ItemNum[5] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM6] as string);
			newtab.m_ItemNum[6] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM7] as string);
			newtab.m_ItemNum[7] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM8] as string);
			newtab.m_ItemNum[8] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM9] as string);
			newtab.m_ItemNum[9] = System.Convert.ToInt32(valuesList[(int)_ID.ID_ITEM_NUM10] as string);
			// A non-string entry reads as 0 through Convert.ToInt32 on null. Non-numeric text
			// throws FormatException.
			newtab.m_MoneyNum = System.Convert.ToInt32(valuesList[(int)_ID.ID_MONEY_NUM] as string);
			newtab.m_MoneyType = System.Convert.ToInt32(valuesList[(int)_ID.ID_MONEY_TYPE] as string);
			// A duplicate key throws ArgumentException.
			_hash.Add(keyName, newtab);
		}
	}
}
