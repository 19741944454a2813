/*
 * Runs a two-tab shop, one tab for props and one for gems. Init switches the tabs and panels and
 * fills the chosen panel. Prop cells are built from the item table once and open a purchase box
 * when clicked. Gem cells get consecutive ids. The diamond label is updated through a
 * DiamondCountChanged handler that is registered in Start and removed in OnDestroy.
 */
using System;
using Framework.Event;
using Framework.Data;
using UnityEngine;
using System.Collections;

public class ShopWidget : BaseWidget 
{
#region Enum
    public enum ShopType
    {
        Prop_Shop,
        Gem_Shop,
    }
#endregion

    public GameObject m_CloseBtn;
    public GameObject m_PropsTab;        // Props Shop Tab is selected
    public GameObject m_PropsTabGray;    // Props Shop Tab is unselected
    public GameObject m_GemTab;          // Gem Shop Tab is selected
    public GameObject m_GemTabGray;      // Gem Shop Tab is unselected
    public GameObject m_GemShop;
    public GameObject m_PropShop;
    public UILabel m_CurGem;
    /// <summary>
    /// The slot counts are fixed here, and the gem and prop panels fill only these slots.
    /// </summary>
    public GameObject[] m_Goods = new GameObject[4];
    public GameObject[] m_PropShopCell =new GameObject[12];
    public Transform m_BoxRoot;             // Root of PropShopBox

	// Use this for initialization
	void Start () {
        Game.Event.RegisterEventHandler(EventDefine.DiamondCountChanged, OnGemChanged);

        // Only the gray, unselected tabs get click handlers, so clicking the tab that is already
        // selected does nothing.
        UIEventListener.Get(m_PropsTabGray).onClick = OnSwitchTab;
        UIEventListener.Get(m_GemTabGray).onClick = OnSwitchTab;

        UIEventListener.Get(m_CloseBtn).onClick = OnCloseBtnClicked;

        m_CurGem.text = Game.DataPool.DiamondCount.ToString();
	}

    private void OnSwitchTab(GameObject go)
    {
        if (go == m_PropsTabGray)
        {
            Init(ShopType.Prop_Shop);
        }
        else if (go == m_GemTabGray)
        {
            Init(ShopType.Gem_Shop);
        }
    }

    public void Init(ShopType type)
    {
        // All other visibility comes from m_PropsTab.activeSelf, which updates at once. For
        // Gem_Shop the props tab is hidden, so its gray copy, the gem tab and the gem panel are
        // shown, and the gray gem tab and the prop panel are hidden.
        m_PropsTab.SetActive(type == ShopType.Prop_Shop);
        m_PropsTabGray.SetActive(!m_PropsTab.activeSelf);
        m_GemTabGray.SetActive(m_PropsTab.activeSelf);
        m_GemTab.SetActive(!m_PropsTab.activeSelf);
        m_GemShop.SetActive(!m_PropsTab.activeSelf);
        m_PropShop.SetActive(m_PropsTab.activeSelf);

        if (type == ShopType.Prop_Shop)
        {
            InitPropShop();
        }
        else
        {
            InitGemShop();
        }
    }

    private void InitPropShop()
    {
        int index = 0;
        // If the first slot already has a child, the panel was built before, so switching tabs
        // again creates no duplicates.
        if (m_PropShopCell[index].transform.childCount > 0)
            return;

        Hashtable item = DataTable.GetItem();
        // Each table entry gets the next slot, in the Hashtable's enumeration order.
        foreach (DictionaryEntry de in item)
        {
            GameObject go = Game.UIManager.ShowUIItem(UINames.PropShopCell);
            // The item key is stored as the object name, so the click handler can parse it back
            // into the id.
            go.name = de.Key.ToString();
            UIEventListener.Get(go).onClick = OnPropShopCellClicked;
            go.transform.parent = m_PropShopCell[index].transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // The same key is cast to a shop tab item to look up the diamond price shown on the
            // cell.
            Tab_Shop shop = Framework.Data.DataPool.GetShopTab((BallGameDefine.ShopTabItem)(int)de.Key);
            go.GetComponent<PropShopCell>().Init((de.Value as Tab_Item).Icon, shop.PriceDiamond);

            index++;
        }
    }

    private void InitGemShop()
    {
        // The goods receive ids 11, 12, 13 and 14 for the four slots.
        int index = 11;
        for (int i = 0; i < m_Goods.Length; i++)
        {
            m_Goods[i].GetComponent<GemShopCell>().Init(index + i);
        }        
    }

    private void OnPropShopCellClicked(GameObject go)
    {
        GameObject boxGo = Game.UIManager.ShowUIItem(UINames.PropShopBox);
        boxGo.transform.parent = m_BoxRoot;
        boxGo.transform.localPosition = Vector3.zero;
        boxGo.transform.localScale = Vector3.one;
        // The box is parented under m_BoxRoot and opened for the id parsed from the clicked cell's
        // name.
        boxGo.GetComponent<PropShopBox>().Init(Int32.Parse(go.name));
    }

    private void OnGemChanged(EventDefine e, object[] args)
    {
        m_CurGem.text = Game.DataPool.DiamondCount.ToString();
    }

    private void OnCloseBtnClicked(GameObject go)
    {
        // This returns to the previous widget instead of just closing this one.
        Game.UIManager.BackToBeforeWidget();
    }

    void OnDestroy()
    {
        Game.Event.UnregisterEventHandler(EventDefine.DiamondCountChanged, OnGemChanged);
    }
}
