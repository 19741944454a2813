/*
 * Fills a fixed grid of bag slots with one cell per prop type the player owns, and shows a tip box
 * with the prop's name and description when a cell is clicked. Init walks the item table and keeps
 * the types with a positive count. It then creates a cell under each successive slot, naming it
 * with the item id so the click handler can look the item back up. Clicking the tip box's collider
 * hides it again.
 */
using UnityEngine;
using System.Collections;
using Framework.Data;
using System.Collections.Generic;

//格子排序 最左上到最右下的排序
//所有格子的排列按照最后一个道具的序号来排列的，多少个格子，格子的起始序号为多少
public class BagWidget : BaseWidget {
	
	/// <summary>
	/// Slots are filled from index 0 upward, one per owned prop type, so there must be at least as
	/// many slots as owned types.
	/// </summary>
	public GameObject[] cell = new GameObject[16];
	
	/// <summary>
	/// 提示框
	/// </summary>
	public GameObject m_TipBox;
	
	/// <summary>
	/// 提示框标题
	/// </summary>
	public UILabel m_TipTitle;
	
	/// <summary>
	/// 道具介绍
	/// </summary>
	public UILabel m_TipExplain;
	
	/// <summary>
	/// 提示框的碰撞框
	/// </summary>
	public GameObject m_TipBoxCollider;
	
	/// <summary>
	/// 关闭按钮
	/// </summary>
	public GameObject m_CloseBtn;
	
	void Start ()
	{
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
		UIEventListener.Get(m_TipBoxCollider).onClick = OnTipBoxClicked;
	}

	/// <summary>
	/// 初始化用户背包数据
	/// </summary>
	public void Init()
	{
		//表中所有道具
		Hashtable tableProps = DataTable.GetItem();
		//用户拥有的道具
		Dictionary<int, int> myProps = new Dictionary<int, int>();
		foreach(DictionaryEntry d in tableProps)
		{
			// Table keys are item ids cast straight to prop types, so item ids and prop type
			// values share one numbering.
			BallGame.BallGamePropsType PropType = (BallGame.BallGamePropsType)(int)d.Key;
			int PropCount = Game.DataPool.GetPropsCountByType(PropType);
			if(PropCount > 0)
			{
				myProps.Add((int)PropType, PropCount);
			}
		}
		
		int cellIndex = 0;
		//此循环不用考虑用户目前拥有道具是STC表格中的第几行 应为在GetPropsCountByType()方法内部已经判断
		foreach(KeyValuePair<int, int> k in myProps)
		{
			GameObject newCell = Game.UIManager.ShowUIItem(UINames.BagCell);
			// The item id becomes the cell name; OnItemClicked parses it back with int.Parse to
			// find the item.
			newCell.name = k.Key.ToString();
			UIEventListener.Get(newCell).onClick = OnItemClicked;
			newCell.transform.parent = cell[cellIndex].transform;
			newCell.transform.localPosition = Vector3.zero;
			newCell.transform.localScale = Vector3.one;
			newCell.GetComponent<BagCell>().Init(DataTable.GetItemByID(k.Key).Icon, k.Value);
			
			cellIndex++;
		}
		
	}
	
	/// <summary>
	/// 点击道具
	/// </summary>
	/// <param name="btn">Button.</param>
	private void OnItemClicked(GameObject btn)
	{
		m_TipBox.SetActive(true);
		// The tip box is moved onto the clicked cell in world space, then raised 40 local units so
		// it sits above the cell.
		m_TipBox.transform.position = new Vector3(btn.transform.position.x, 
			btn.transform.position.y, btn.transform.position.z);
		m_TipBox.transform.localPosition += new Vector3(0f, 40f, 0f);
		
		Tab_Item item = DataTable.GetItemByID(int.Parse(btn.name));
		
		m_TipExplain.text = Game.Globalization.GetWord(item.Describe);
		m_TipTitle.text = Game.Globalization.GetWord(item.Name);
	}
	
	/// <summary>
	/// 点击提示框(碰撞框)
	/// </summary>
	/// <param name="btn">Button.</param>
	private void OnTipBoxClicked(GameObject btn)
	{
		m_TipBox.SetActive(false);
	}
	
	private void OnClose(GameObject btn)
	{
		Game.UIManager.CloseWidget();
	}
}
