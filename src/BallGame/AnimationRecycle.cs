/*
 * Pools animation GameObjects by name so they can be reused instead of rebuilt. GetUnuseAnimObj
 * takes a pooled object when one exists and otherwise falls back to CreateAnimObj. CreateAnimObj
 * clones a child of the template root or loads a prefab. RecycleAnim deactivates an object, parks
 * it under the recycle root and files it under its current name for the next request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BallGame
{
    public class AnimationRecycle
    {
        public Dictionary<string, List<GameObject>> _UnuseAnimList = new Dictionary<string, List<GameObject>>();

        private Dictionary<string, List<GameObject>> UnUseAnimList
        {
            get { lock (this) { return _UnuseAnimList; } }
            set { lock (this) { _UnuseAnimList = value; } }
        }

        public GameObject GetUnuseAnimObj(string animName)
        {
            // A key is dropped once its list empties, so a missing key is the usual way an empty
            // pool shows up.
            if (!UnUseAnimList.ContainsKey(animName) || UnUseAnimList[animName].Count <= 0)
            {
                return CreateAnimObj(animName);
            }
            GameObject unuseObj = UnUseAnimList[animName][0];
            UnUseAnimList[animName].RemoveAt(0);
            if (UnUseAnimList[animName].Count <= 0)
            {
                UnUseAnimList.Remove(animName);
            }

            // Unity's == reports destroyed objects as null, so a pooled object destroyed while
            // parked is replaced by a fresh one.
            if (unuseObj == null)
                return CreateAnimObj(animName);

            return unuseObj;
        }

        public GameObject CreateAnimObj(string animName)
        {
            Transform templateRoot = Game.GameConfig.m_TemplateRoot;
            Transform templateObj = templateRoot.FindChild(animName);
            if (templateObj != null)
            {
                GameObject obj = UnityEngine.Object.Instantiate(templateObj.gameObject) as GameObject;
                obj.SetActive(true);
                return obj;
            }
            else
            {
                return Game.Resource.LoadPrefab("BallGame/Animator/" + animName);
            }
        }

        public void RecycleAnim(GameObject animObj)
        {
            // Objects are filed under their name at recycle time, so GetUnuseAnimObj reuses one
            // only when animName equals that name.
            if (!UnUseAnimList.ContainsKey(animObj.name))
            {
                List<GameObject> unuseObjList = new List<GameObject>();
                UnUseAnimList.Add(animObj.name, unuseObjList);
            }
            animObj.SetActive(false);
            animObj.transform.parent = Game.GameConfig.m_AnimRecycleRoot;
            animObj.transform.localPosition = Vector3.zero;
            UnUseAnimList[animObj.name].Add(animObj);
        }
    }
}
