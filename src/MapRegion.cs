/*
 * Shows one map area: a closed area gets a locked background, bar and effect, with sprites from
 * its table row; an open area hides them and loads its prefab under m_ContentRoot, setting up
 * levels only near the last entered area.
 */
using UnityEngine;
using Framework.Data;

public class MapRegion : MonoBehaviour
{
    public GameObject m_Bg = null;
    public GameObject m_BgBar = null;
    public GameObject m_Effect = null;

    public Transform m_ContentRoot = null;

    public void Init(int areaIndex, bool isOpen)
    {
        Tab_FubenArea fubenArea = DataTable.GetFubenAreaByID(areaIndex);

        m_Bg.SetActive(!isOpen);
        m_BgBar.SetActive(!isOpen);
        m_Effect.SetActive(!isOpen);

        if (isOpen)
        {
            GameObject go = Game.Resource.LoadPrefab(fubenArea.ResourcePrefab);
            go.transform.parent = m_ContentRoot;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            // An area more than two indexes from the last entered one keeps its prefab but skips
            // MapLevelInit; for example, with last area 5, index 8 returns here.
            if (Mathf.Abs(areaIndex - LevelDataManager.GetLastEnterArea()) > 2)
            {
                return;
            }

            go.GetComponent<MapLevelInit>().Init(areaIndex);
        }
        else
        {
            m_Bg.GetComponent<UISprite>().spriteName = fubenArea.ResourceBG;
            m_BgBar.GetComponent<UISprite>().spriteName = fubenArea.ResourceJoint;
        }
    }
}
