/*
 * One row of the shop table, plus its loader. LoadTable hands SerializableTable to
 * DataTable.ReaderPList as a per-row callback. Each call checks the row, converts its columns, and
 * adds a new Tab_Shop to the hashtable under the row key. The loading instance only supplies the
 * file name and the callback; the rows live in the new objects.
 */
using System;
using System.Collections;

namespace Framework.Data
{
	[System.Serializable]
	public class Tab_Shop : ITableOperate
	{
		public const string TAB_FILE_DATA = "shop.txt" ;
		
		/// <summary>
		/// Column positions within a row. MAX_RECORD follows the last column, so it equals the
		/// column count, 11.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_ICON                                            = 0  ,
			ID_NAME                                            = 1  ,
			ID_DESCRIBE                                        = 2  ,
			ID_NUMBER                                          = 3  ,
			ID_DISCOUNT                                        = 4  ,
			ID_PRICE_RMB                                       = 5  ,
			ID_COST_RMB                                        = 6  ,
			ID_PRICE_DIAMOND                                   = 7  ,
			ID_COST_DIAMOND                                    = 8  ,
			ID_ITEM_ID                                         = 9  ,
			ID_PAY_CODE                                        = 10 ,
			MAX_RECORD ,
		}

        public string GetInstanceFile()
        {
			return TAB_FILE_DATA;
        }

        public int CostDiamond { get { return m_CostDiamond ; } }
        private int      m_CostDiamond ;

        public string CostRmb { get { return m_CostRmb ; } }
        private string      m_CostRmb ;

        public int Describe { get { return m_Describe ; } }
        private int      m_Describe ;

        public int Discount { get { return m_Discount ; } }
        private int      m_Discount ;

        public string Icon { get { return m_Icon ; } }
        private string      m_Icon ;

        public int ItemID { get { return m_ItemID ; } }
        private int      m_ItemID ;

        public int Name { get { return m_Name ; } }
        private int      m_Name ;

        public int Number { get { return m_Number ; } }
        private int      m_Number ;

        public string PayCode { get { return m_PayCode ; } }
        private string      m_PayCode ;

        public int PriceDiamond { get { return m_PriceDiamond ; } }
        private int      m_PriceDiamond ;

        /// <summary>
        /// PriceRmb and CostRmb are kept as text; BuyConfirm parses and compares them itself.
        /// </summary>
        public string PriceRmb { get { return m_PriceRmb ; } }
        private string      m_PriceRmb ;
        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 构造函数
        /// </summary>
        public Tab_Shop ()
        {
        }
        /// <summary>
        /// 从表格读取数据
        /// </summary>
        public bool LoadTable( Hashtable _tab )  
        {
			// A false return from the reader becomes a TableException naming the file, so
			// LoadTable returns true only on success.
			if( !DataTable.ReaderPList(GetInstanceFile(), new DataTable.SerializableTable(this.SerializableTable), _tab) )
			{
				throw TableException.ErrorReader("Load File{0} Fail!!!" , GetInstanceFile());
			}

            return true;
        }
        #region ITableReader 成员

        public void SerializableTable(	ArrayList valuesList, string	skey, Hashtable _hash)
        {
            // An empty or null key stops the load with a TableException.
            if (string.IsNullOrEmpty(skey))
            {
                throw TableException.ErrorReader("Read File{0} as key is Empty Fail!!!", GetInstanceFile());
            }

			// Rows with more or fewer than 11 values are rejected before any conversion.
			if( valuesList.Count != (int)_ID.MAX_RECORD )
			{
				throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}" ,GetInstanceFile(), _ID.MAX_RECORD, valuesList.Count );  
			}

            // Convert.ToInt32 throws on a non-numeric key.
            int iKey = Convert.ToInt32(skey);
            Tab_Shop data = new Tab_Shop();
			// A value that is not a string becomes null through as, and Convert.ToInt32 turns null
			// into 0. Non-numeric text throws FormatException.
			data.m_CostDiamond = System.Convert.ToInt32( valuesList[ (int)_ID.ID_COST_DIAMOND ] as string ) ;
			data.m_CostRmb = valuesList[ (int)_ID.ID_COST_RMB ] as string ;

			data.m_Describe = System.Convert.ToInt32( valuesList[ (int)_ID.ID_DESCRIBE ] as string ) ;
			data.m_Discount = System.Convert.ToInt32( valuesList[ (int)_ID.ID_DISCOUNT ] as string ) ;
			data.m_Icon = valuesList[ (int)_ID.ID_ICON ] as string ;
			data.m_ItemID = System.Convert.ToInt32( valuesList[ (int)_ID.ID_ITEM_ID ] as string ) ;
			data.m_Name = System.Convert.ToInt32( valuesList[ (int)_ID.ID_NAME ] as string ) ;
			data.m_Number = System.Convert.ToInt32( valuesList[ (int)_ID.ID_NUMBER ] as string ) ;
			data.m_PayCode = valuesList[ (int)_ID.ID_PAY_CODE ] as string ;
			data.m_PriceDiamond = System.Convert.ToInt32( valuesList[ (int)_ID.ID_PRICE_DIAMOND ] as string ) ;
			data.m_PriceRmb = valuesList[ (int)_ID.ID_PRICE_RMB ] as string ;

            // Hashtable.Add throws ArgumentException when two rows share a key.
            _hash.Add(iKey, data);
        }

        #endregion
    }

}
