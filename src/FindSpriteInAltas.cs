using UnityEngine;

public class FindSpriteInAltas : MonoBehaviour {

    public string AltasName;
    public string spriteName;
    public bool find;
    public UISprite[] m_Sprites;

    void OnDrawGizmosSelected()
    {
        if (find)
        {
            for (int i = 0; i < m_Sprites.Length; i++)
            {
                m_Sprites[i] = null;
            }
            UISprite[] tempSprites = gameObject.GetComponentsInChildren<UISprite>(true);
            int cs = 0;
            foreach (UISprite i in tempSprites)
            {
                if (i.atlas.name == AltasName && i.spriteName == spriteName && cs < m_Sprites.Length)
                {
                    m_Sprites[cs] = i;
                    ++cs;
                }
            }
            find = false;
        }
    }

}
