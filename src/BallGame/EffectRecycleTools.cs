/*
 * Waits for an effect's play time, then hands the object back to the effect recycler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace BallGame
{
    /// <summary>
    /// 回收type值为2的特效
    /// </summary>
    public class EffectRecycleTools : MonoBehaviour
    {
        IEnumerator Start()
        {
            float time = UtilityTools.GetEffectDuaration(gameObject);

            //烟花中存在type为1的特效，1的回收有层特效回收管理器调用，在此为了防止报错对time进行判断
            if (time <= 0)
            {
                // A zero or negative measured duration falls back to the duration of the first
                // child ParticleSystem, which must then exist.
                time = GetComponentInChildren<ParticleSystem>().duration;
            }
            yield return new WaitForSeconds(time);
            BallGameManager.Instance.EffectRecycle.RecycleEffect(gameObject);
        }
    }
}
