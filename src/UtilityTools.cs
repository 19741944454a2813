/*
 * Static helpers for Unity objects: recursive layer changes, giving a SpriteRenderer a sprite
 * built from a Resources texture, mapping a world point from one camera to another through screen
 * space, and estimating how long a particle effect runs.
 */
using UnityEngine;

public class UtilityTools
{	
	public static void ChangeGameObjectLayer(GameObject obj, BallGameDefine.GameObjectLayer layer)
	{
		obj.layer = (int)layer;
		// Recurses depth-first, so every descendant gets the same layer.
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			ChangeGameObjectLayer(obj.transform.GetChild(i).gameObject, layer);
		}
	}

    /// <summary>
    /// 改变gameobject贴图
    /// </summary>
	public static void SetSpriteRender(GameObject obj, string path)
	{
		SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
		if (sr == null)
		{
			Game.LogError("Sprite Renderer is Null ~");
			return;
		}
		
		// The whole texture becomes the sprite, pivoted at its centre; a missing renderer or
		// texture is logged and the sprite is left unchanged.
		Texture2D t = Resources.Load<Texture2D>(path);
		
		if(t != null)
		{
			Rect rect = new Rect(0, 0, t.width, t.height);
			sr.sprite = Sprite.Create(t, rect, new Vector2(0.5f, 0.5f));
		}
		else
		{
			Game.LogError("Why Sprite = null : " + path);
		}

	}	

    /// <summary>
    /// 改变ball贴图
    /// </summary>
	public static void SetBallGameSpriteRender(GameObject obj, string spriteName)
	{
		SetSpriteRender(obj, "Texture/" + spriteName);
	}


    /// <summary>
    /// 转换世界位置
    /// </summary>
	public static Vector3 ConvertWorldPosByCamera(Camera fromCamera, Camera toCamere, Vector3 oldWorldPos)
	{
		// The screen point keeps its depth from the first camera, so the result lies at that same
		// distance in front of the second camera.
		Vector3 screenPos = fromCamera.WorldToScreenPoint (oldWorldPos);
		return toCamere.ScreenToWorldPoint (screenPos);
	}

    /// <summary>
    /// 获取粒子最大播放时间
    /// </summary>
    public static float GetEffectDuaration(GameObject effectObj)
    {
        // Returns the latest finish time among emitting systems, or -1 as soon as any emitting
        // system loops; systems with emission disabled are ignored.
        float result = 0f;
        ParticleSystem[] emitters = effectObj.transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem em in emitters)
        {
            if (!em.enableEmission)
                continue;

            if (em.loop)
            {
                return -1f;
            }

            var curLifeTime = 0f;

            // A system with rate 0 lasts delay plus lifetime; any other lasts delay plus the
            // longer of duration and lifetime, e.g. delay 0.5, duration 2 and lifetime 1 give 2.5.
            if(em.emissionRate <=0 )
            {
                curLifeTime = em.startDelay + em.startLifetime;
            }else
            {
                curLifeTime = em.startDelay + Mathf.Max(em.duration, em.startLifetime);
            }

            if(curLifeTime > result)
            {
                result = curLifeTime;
            }
            
        }

        return result;
    }
	
	
}
