/*
 * Editor helper: when the object is selected with find ticked, it collects child UISprites
 * (inactive ones included) whose atlas and sprite names match the fields.
 */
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
            int count = 0;
            foreach (UISprite sprite in tempSprites)
            {
                // Matches beyond the array length are dropped; find is then cleared so the scan
                // runs once per toggle.
                if (sprite.atlas.name == AltasName && sprite.spriteName == spriteName && count < m_Sprites.Length)
                {
                    m_Sprites[count] = sprite;
                    ++count;
                }
            }
            find = false;
        }
    }

}
