/*
 * Keeps a pool of inactive ball objects under the scene's unused-ball root, so balls are reused
 * instead of loaded each time. GetUnUseBall hands out the front entry activated. RecycleBall
 * strips a returned ball back to a bare, inactive object and adds it to the back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BallGame
{
    public class BallRecycle
    {
        /// <summary>
        /// 待机对象列表
        /// </summary>
        private List<GameObject> _UnUseBallList = new List<GameObject>();
        /// <summary>
        /// Monitor locks are re-entrant, so this property's lock also works when reached from
        /// inside the lock blocks below.
        /// </summary>
        private List<GameObject> UnUseBallList
        {
            get { lock (this) { return _UnUseBallList; } }
            set { lock (this) { _UnUseBallList = value; } }
        }

        /// <summary>
        /// 初始化待机对象池
        /// </summary>
        /// <param name="capacity">池容量</param>
        public void InitPool(int capacity = 70)
        {
            // Existing entries are dropped from the list, not destroyed, and then capacity new
            // balls are loaded.
            UnUseBallList.Clear();
            for (int i=0;i<capacity;i++)
            {
                UnUseBallList.Add(CreateBall());
            }
        }

        private GameObject CreateBall()
        {
            GameObject obj = Game.Resource.LoadPrefab("BallGame/Ball/Ball");
            obj.SetActive(false);
            obj.transform.parent = BallGameManager.Instance.mBallGameSceneManager.UnUseBallRoot;
            return obj;
        }

        public GameObject GetUnUseBall()
        {
            lock(this)
            {
                // An empty pool grows by one ball. Entries Unity has destroyed compare equal to
                // null and are skipped by taking the next one.
                if (UnUseBallList.Count <= 0)
                {
                    UnUseBallList.Add(CreateBall());
                }
                GameObject obj = UnUseBallList[0];
                UnUseBallList.RemoveAt(0);
                if (obj == null)
                {
                    return GetUnUseBall();
                }
                if (obj != null)
                {
                    obj.SetActive(true);
                }
                return obj;
            }
        }

        public bool RecycleBall(GameObject ball)
        {
            lock (this)
            {
              
                // Glass balls are destroyed rather than pooled.
                if(ball.GetComponent<GlassBall>()!=null)
                {
                    GameObject.DestroyImmediate(ball);
                    return true;
                }
              
                ball.SetActive(false);
                ball.transform.parent = BallGameManager.Instance.mBallGameSceneManager.UnUseBallRoot;
                ball.transform.localPosition = Vector3.zero;

                if (UnUseBallList.Contains(ball))
                {
                    Game.LogError("Why Ball Already in unuse List : " + ball.name + " Type : " + ball.GetComponentInChildren<BallObjectBase>().GetObjectType().ToString());
                    return false;
                }

                // The ball's behaviour component is reset and removed, so a pooled ball carries no
                // type until whoever takes it next adds one.
                BallObjectBase temp = ball.GetComponent<BallObjectBase>();

                if (temp != null)
                {
                    temp.Reset();
                    GameObject.DestroyImmediate(temp);
                }

                UnUseBallList.Add(ball);
            
                return true;
            }
        }
    }
}
