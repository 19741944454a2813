/*
 * Builds the level-map screen each time it is enabled. It hides the wait mask, decides from
 * PlayerPrefs flags which gift-bag offers and limited-time badges to show, spawns one map-region
 * object per area into the grid once, and draws the life sprites and the diamond count. Start wires the
 * buttons and subscribes to the life, diamond and gift-bag events, and OnDestroy removes those
 * subscriptions; each handler redraws only its own part. All gift-bag buttons go to one handler,
 * which maps the clicked object to a bag type and passes along whether that bag's limited-time
 * badge is showing.
 */
using Framework.Data;
using Framework.Event;
using System;
using UnityEngine;

public class MapWindow : BaseWindow
{
    /// <summary>
    /// Its UISprite flip state doubles as the open/closed flag for the slide-out menu.
    /// </summary>
    public GameObject m_UpBtn;
    /// <summary>
    /// Index 0 opens the start window, 1 help and 2 settings; each entry needs a TweenPosition
    /// because the up/down toggle plays them all.
    /// </summary>
    public GameObject[] m_MenuBtns;
    public UIGrid m_Grid;
    public UIScrollView m_ScrollView;
    public GameObject m_BagBtn;
    public GameObject m_PropShopBtn;
    public GameObject m_GemShopGtn;
    public GameObject m_AddLifeBtn;
    public UIScrollView m_GiftBagScrollView;
    public UIGrid m_GiftBagGrid;
    public GameObject m_Android_NewPlayerBag;
    public GameObject m_Android_ShuangWanBag;
    public GameObject m_Android_SurpriseBag;
    public GameObject m_iOS_ChangWanBag;
    public GameObject m_iOS_ChuangGuanBag;
    public GameObject m_iOS_SurpriseBag;
    /// <summary>
    /// Badges are indexed in step with the bags: 0 new-player, 1 ShuangWan, 2 Surprise.
    /// OnGiftBagClicked reads their activeSelf to get the limited flag.
    /// </summary>
    public GameObject[] m_LimitTime;
    /// <summary>
    /// One sprite per life slot; InitLife fills the first lifeCount of them.
    /// </summary>
    public UISprite[] m_Lifes = new UISprite[5];
    public GameObject m_WaitMask;
    public UILabel m_DiamondCount;

    /// <summary>
    /// Set only on the first InitGrid, so the player picture marker is placed once per window
    /// instance.
    /// </summary>
    private GameObject m_MyPicWidget = null;
    private void Start()
    {
        UIEventListener.Get(m_MenuBtns[0]).onClick = OnMainBtnClicked;
        UIEventListener.Get(m_MenuBtns[1]).onClick = OnHelpBtnClicked;
        UIEventListener.Get(m_MenuBtns[2]).onClick = OnSettingBtnClicked;
        UIEventListener.Get(m_UpBtn).onClick = OnUpDownBtnClicked;
        UIEventListener.Get(m_BagBtn).onClick = OnBagBtnClicked;
        UIEventListener.Get(m_PropShopBtn).onClick = OnPropShopBtnClicked;
        UIEventListener.Get(m_GemShopGtn).onClick = OnGemShowClicked;
        UIEventListener.Get(m_AddLifeBtn).onClick = OnAddLifeClicked;

        UIEventListener.Get(m_Android_NewPlayerBag).onClick = OnGiftBagClicked;
        UIEventListener.Get(m_Android_ShuangWanBag).onClick = OnGiftBagClicked;
        UIEventListener.Get(m_Android_SurpriseBag).onClick = OnGiftBagClicked;
        UIEventListener.Get(m_iOS_ChangWanBag).onClick = OnGiftBagClicked;
        UIEventListener.Get(m_iOS_ChuangGuanBag).onClick = OnGiftBagClicked;
        UIEventListener.Get(m_iOS_SurpriseBag).onClick = OnGiftBagClicked;

        // The same delegates are unregistered in OnDestroy.
        Game.Event.RegisterEventHandler(EventDefine.BallGameLifeChanged, OnLifeChanged);
        Game.Event.RegisterEventHandler(EventDefine.DiamondCountChanged, OnDiamondChanged);
        Game.Event.RegisterEventHandler(EventDefine.GiftBagOpend, OnGiftBagOpened);
    }

    /// <summary>
    /// Runs every time the window is shown. The first time, it runs before Start, so the event
    /// handlers are not registered yet.
    /// </summary>
    private void OnEnable()
    {
        m_WaitMask.SetActive(false);
        InitGiftBags();
        InitGrid();
        InitLife();
        m_DiamondCount.text = Game.DataPool.DiamondCount.ToString();
    }

    private void InitGiftBags()
    {
        m_iOS_ChangWanBag.SetActive(false);
        m_iOS_ChuangGuanBag.SetActive(false);
        m_iOS_SurpriseBag.SetActive(false);
        // Sets the new-player and surprise bag visibility before InitDateTime, because
        // InitDateTime reads m_Android_NewPlayerBag.activeSelf to pick a badge.
        OnGiftBagOpened(EventDefine.GiftBagOpend, null);

        m_Android_ShuangWanBag.SetActive(true);

        InitDateTime();

        // A pending flag opens the ShuangWan offer once; deleting the key stops it from reopening
        // on the next enable.
        if (PlayerPrefs.HasKey(BallGameDefine.BuyTimesShuangWanTag))
        {
            OnGiftBagClicked(m_Android_ShuangWanBag);
            PlayerPrefs.DeleteKey(BallGameDefine.BuyTimesShuangWanTag);
        }

        // With the last level at 10 and the new-player bag still unbought, the popup is shown only
        // once, guarded by NewPlayerGiftShowed. The early return skips the Reposition below, but
        // OnGiftBagOpened has already repositioned the grid.
        if (Framework.Data.LevelDataManager.GetLastLevel() == 10 && m_Android_NewPlayerBag.activeSelf)
        {
            Game.UIManager.CloseWidget();
            if (PlayerPrefs.HasKey(BallGameDefine.NewPlayerGiftShowed))
            {
                return;
            }
            PlayerPrefs.SetString(BallGameDefine.NewPlayerGiftShowed, StringMyEncode.encode("WML"));
            OnGiftBagClicked(m_Android_NewPlayerBag);
        }

        m_GiftBagGrid.Reposition();
    }

    /// <summary>
    /// On the first call it stores today's date, encoded as year-month-day, as the start of the
    /// limited-price window; later calls decode it. A badge shows while fewer than 10 whole days
    /// have passed. For example, 9 days and 5 hours gives Days = 9, which is under 10, so the badge
    /// shows; 10 days hides it.
    /// </summary>
    private void InitDateTime()
    {
        if (!PlayerPrefs.HasKey(BallGameDefine.LimitTimePrice))
        {
            DateTime dt = DateTime.Now;
            PlayerPrefs.SetString(BallGameDefine.LimitTimePrice, StringMyEncode.encode(dt.Year + "-" + dt.Month + "-" + dt.Day));
        }

        // The split yields year, month and day; Int32.Parse throws if the stored value does not
        // decode to that form.
        string[] s = StringMyEncode.deEncode(PlayerPrefs.GetString(BallGameDefine.LimitTimePrice)).Split(new char[1] { '-' });
        DateTime dtlocal = new DateTime(Int32.Parse(s[0]), Int32.Parse(s[1]), Int32.Parse(s[2]));

        // All badges are hidden first so that at most one of those chosen below is showing; badge
        // 2 is never turned on here.
        foreach (var b in m_LimitTime)
        {
            b.SetActive(false);
        }

        if ((DateTime.Now - dtlocal).Days < 10)
        {
            // The new-player badge takes priority when its bag is visible; otherwise ShuangWan's
            // badge shows unless LimitPriceNextLaunch is set.
            if (m_Android_NewPlayerBag.activeSelf)
                m_LimitTime[0].SetActive(true);
            else
            {
                if (!PlayerPrefs.HasKey(BallGameDefine.LimitPriceNextLaunch))
                    m_LimitTime[1].SetActive(true);
            }                

        }
    }

    void OnLifeChanged(EventDefine ed, object[] args)
    {
        InitLife();
    }

    void OnDiamondChanged(EventDefine ed, object[] args)
    {
        m_DiamondCount.text = Game.DataPool.DiamondCount.ToString();
    }

    void InitLife()
    {
        // For example, lifeCount 3 gives slots 0–2 "map_Hp1" and slots 3–4 "map_Hp2"; any count of
        // 5 or more fills every slot.
        int lifeCount = Game.DataPool.mLifeManager.GetLife();
        for (int i = 0; i < m_Lifes.Length; i++)
        {
            m_Lifes[i].spriteName = (lifeCount >= (i + 1)) ? "map_Hp1" : "map_Hp2";
        }
    }

    private void InitGrid()
    {
        int AreaMax = Framework.Data.DataTable.GetFubenArea().Count;
        int myLastArea = Framework.Data.LevelDataManager.GetLastAreaID();
        Game.Log("Last Area = " + myLastArea);

        int lastLevel = Framework.Data.LevelDataManager.GetLastLevel();
        Game.Log("Last Level = " + lastLevel);

        Framework.Data.Tab_FubenArea FA = Framework.Data.DataTable.GetFubenAreaByID(myLastArea);

        bool openNextRegion = false;
        // True once the last level passes the midpoint of the area's city range; doubling avoids
        // dividing. With begin 1 and end 20 the sum is 21: level 11 gives 22 > 21, so true, while
        // level 10 gives 20, so false.
        if (lastLevel * 2 > FA.CityIDBegin + FA.CityIDEnd)
        {
            openNextRegion = true;
        }

        // Each region is named by its area number so InitFBPicWidget can find it by name. An area
        // is unlocked if it is at or below the last area, or is the next one when openNextRegion
        // holds. For example, last area 2 with openNextRegion unlocks areas 1–3. They are spawned
        // on the first enable only; a later enable keeps them and the marker.
        if (m_Grid.transform.childCount > 0)
            return;
        for (int i = AreaMax; i > 0; i--)
        {
            Framework.Data.Tab_FubenArea fubenArea = Framework.Data.DataTable.GetFubenAreaByID(AreaMax);
            if (fubenArea == null)
                Game.LogError("Why Area Tab = null");
            GameObject go = Game.Resource.LoadWindow(UINames.MapRegion.ToString());
            go.name = i.ToString();
            go.transform.parent = m_Grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            if (myLastArea >= i || (myLastArea == (i - 1) && openNextRegion))
            {
                go.GetComponent<MapRegion>().Init(i, true);
            }
            else
            {
                go.GetComponent<MapRegion>().Init(i, false);
            }
        }

        if (m_MyPicWidget == null)
        {
            // If the last entered level is the one just before the furthest level, the marker
            // moves up to the furthest level.
            int lastEnter = Framework.Data.LevelDataManager.GetLastEnterLevel();
            if (lastEnter == Framework.Data.LevelDataManager.GetLastLevel() - 1) lastEnter = Framework.Data.LevelDataManager.GetLastLevel();
            m_MyPicWidget = InitFBPicWidget(lastEnter, null);
        }
    }

    void OnUpDownBtnClicked(GameObject btn)
    {
        // Not flipped means the menu is closed: flip the arrow and slide the menu buttons out;
        // otherwise flip it back and reverse the tweens.
        if (btn.GetComponent<UISprite>().flip == UISprite.Flip.Nothing)
        {
            btn.GetComponent<UISprite>().flip = UISprite.Flip.Vertically;

            foreach (var b in m_MenuBtns)
            {
                b.GetComponent<TweenPosition>().PlayForward();
            };
        }
        else
        {
            btn.GetComponent<UISprite>().flip = UISprite.Flip.Nothing;

            foreach (var b in m_MenuBtns)
            {
                b.GetComponent<TweenPosition>().PlayReverse();
            };
        }
    }

    void OnMainBtnClicked(GameObject btn)
    {
        Game.UIManager.ShowWindow(UINames.StartWindow);
    }

    void OnHelpBtnClicked(GameObject btn)
    {
        Game.UIManager.ShowWidget(UINames.Helpwidget);
    }

    void OnSettingBtnClicked(GameObject btn)
    {
        Game.UIManager.ShowWidget(UINames.SettingWidget);
    }

    void OnGemShowClicked(GameObject btn)
    {
        ShopWidget sw = Game.UIManager.ShowWidget(UINames.ShopWidget) as ShopWidget;
        sw.Init(ShopWidget.ShopType.Gem_Shop);
    }

    /// <summary>
    /// Finds the region child named by the level's area ID, then the level child named by the level
    /// ID, and parents a new picture widget under that level's m_FBPicRoot.
    /// </summary>
    GameObject InitFBPicWidget(int levelID, Texture2D tex)
    {
        int AreaID = Framework.Data.LevelDataManager.GetAreaIDByLevelID(levelID);
        MapLevelInit mapLevel = m_Grid.transform.FindChild(AreaID.ToString()).GetComponentInChildren<MapLevelInit>();
        Transform ParentTran = mapLevel.m_LevelRoot.transform.FindChild(levelID.ToString()).GetComponent<BallGameLevel>().m_FBPicRoot;

        GameObject fbPic = Game.Resource.LoadWidget(UINames.FBPicWidget.ToString());
        // DestroyImmediate removes the child at once, so childCount drops and the loop ends; a
        // deferred Destroy would leave the count unchanged and loop forever.
        while (ParentTran.childCount > 0)
        {
            DestroyImmediate(ParentTran.GetChild(0).gameObject);
        }
        fbPic.transform.parent = ParentTran;
        fbPic.transform.localPosition = Vector3.zero;
        fbPic.transform.localScale = Vector3.one;       
        if (tex != null)
        {
            fbPic.GetComponent<FBPicWidget>().m_Texture.mainTexture = tex;
        }

        return fbPic;
    }

    void OnBagBtnClicked(GameObject btn)
    {
        BagWidget bw = Game.UIManager.ShowWidget(UINames.BagWidget) as BagWidget;
        bw.Init();
    }

    void OnPropShopBtnClicked(GameObject btn)
    {
        ShopWidget bw = Game.UIManager.ShowWidget(UINames.ShopWidget) as ShopWidget;
        bw.Init(ShopWidget.ShopType.Prop_Shop);
    }
    void OnAddLifeClicked(GameObject btn)
    {
        AddLifeWidget bw = Game.UIManager.ShowWidget(UINames.AddLifeWidget) as AddLifeWidget;
        bw.Init();
    }

    void OnGiftBagClicked(GameObject go)
    {
        // Closes any open widget before showing the gift bag. The type defaults to new-player, and
        // the iOS bags are never marked limited.
        Game.UIManager.CloseWidget();
        GiftBagWidget.GiftBagType t = GiftBagWidget.GiftBagType.Android_NewPlayerBag;
        bool isLimited = false;
        if (go == m_Android_NewPlayerBag)
        {
            t = GiftBagWidget.GiftBagType.Android_NewPlayerBag;
            isLimited = m_LimitTime[0].activeSelf;
        }
        else if (go == m_Android_ShuangWanBag)
        {
            t = GiftBagWidget.GiftBagType.Android_ShuangWanBag;
            isLimited = m_LimitTime[1].activeSelf;
        }
        else if (go == m_Android_SurpriseBag)
        {
            t = GiftBagWidget.GiftBagType.Android_SurpriseBag;
            isLimited = m_LimitTime[2].activeSelf;
        }
        else if (go == m_iOS_ChangWanBag)
            t = GiftBagWidget.GiftBagType.iOS_ChangWan;
        else if (go == m_iOS_ChuangGuanBag)
            t = GiftBagWidget.GiftBagType.iOS_ChuangGuan;
        else if (go == m_iOS_SurpriseBag)
            t = GiftBagWidget.GiftBagType.iOS_SurpriseBag;

        GiftBagWidget gw = Game.UIManager.ShowWidget(UINames.GiftBagWidget) as GiftBagWidget;
        gw.Init(t, isLimited);
    }

    void OnGiftBagOpened(EventDefine d, object[] args)
    {
        // Each bag's key being present hides that bag. InitGiftBags also calls this directly,
        // passing null args.
        if (PlayerPrefs.HasKey(BallGameDefine.Android_NewPlayerGiftBag))
        {
            m_Android_NewPlayerBag.SetActive(false);
        }
        else
        {
            m_Android_NewPlayerBag.SetActive(true);
        }

        if (PlayerPrefs.HasKey(BallGameDefine.Android_SurpriseGiftBag))
        {
            m_Android_SurpriseBag.SetActive(false);
        }
        else
        {
            m_Android_SurpriseBag.SetActive(true);
        }

        m_GiftBagGrid.Reposition();
    }

    void OnDestroy()
    {
        m_MyPicWidget = null;
        // Skips unregistering when Game.Instance is already gone, so the event system is not
        // called during teardown.
        if (Game.Instance != null)
        {
            Game.Event.UnregisterEventHandler(EventDefine.BallGameLifeChanged, OnLifeChanged);
            Game.Event.UnregisterEventHandler(EventDefine.GiftBagOpend, OnGiftBagOpened);
            Game.Event.UnregisterEventHandler(EventDefine.DiamondCountChanged, OnDiamondChanged);
        }
    }
}
