/*
 * Pools effect objects by name so they can be reused. GetUnuseEffect looks up the effect type's
 * name and creates a new effect through the game's factory when none is pooled. RecycleEffect
 * files an object under its GameObject name, so reuse happens only when that name equals the
 * effect type's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BallGame
{
    public class EffectRecycle
    {
        /// <summary>
        /// 待机对象列表
        /// </summary>
        private Dictionary<string, List<GameObject>> _UnUseEffectList = new Dictionary<string, List<GameObject>>();
        private Dictionary<string, List<GameObject>> UnUseEffectList
        {
            get { lock (this) { return _UnUseEffectList; } }
            set { lock (this) { _UnUseEffectList = value; } }
        }

        public GameObject GetUnuseEffect(EffectType effectType)
        {
            string effectName = effectType.ToString();

            if (!UnUseEffectList.ContainsKey(effectName) ||
                UnUseEffectList[effectName].Count <= 0)
            {
                return CreateEffectObj(effectName);
            }

            GameObject obj = UnUseEffectList[effectName][0];
            UnUseEffectList[effectName].RemoveAt(0);
            // Emptied lists are removed, so a key exists only while it holds pooled objects.
            if (UnUseEffectList[effectName].Count <= 0)
            {
                UnUseEffectList.Remove(effectName);
            }
            if (obj == null)
            {
                return CreateEffectObj(effectName);
            }
            return obj;
        }

        /// <summary>
        /// There is no duplicate check, so recycling the same object twice pools it twice.
        /// </summary>
        public void RecycleEffect(GameObject effectObj)
        {
            if (!UnUseEffectList.ContainsKey(effectObj.name))
            {
                List<GameObject> tempList = new List<GameObject>();
                UnUseEffectList.Add(effectObj.name, tempList);
            }

            effectObj.SetActive(false);
            effectObj.transform.parent = BallGameManager.Instance.mBallGameSceneManager.RecycleEffectRoot;
            effectObj.transform.localPosition = Vector3.zero;
            GameObject.DestroyImmediate(effectObj.GetComponent<EffectRecycleTools>());
            UnUseEffectList[effectObj.name].Add(effectObj);
        }

        /// <summary>
        /// Maps the name back to an EffectType by scanning values below End; a name matching none
        /// of them yields a new empty GameObject.
        /// </summary>
        private GameObject CreateEffectObj(string effectName)
        {
            for (int i = 0; i < (int)EffectType.End; i++)
            {
                if (((EffectType)i).ToString() == effectName)
                {
                    return BallGameManager.Instance.mFactory.CreateEffect((EffectType)i);
                }
            }
            return new GameObject();
        }
    }
}
