/*
 * Trigger script on a cross ball's child that finds which board objects the cross reaches. Init
 * keeps either the little or the big pair of box colliders and destroys the other; CalculateBalls
 * enables them. OnTriggerStay then reports each overlapping ball to the DataPool unless a stone or
 * iron barrier lies on the straight line from the cross ball to it, and reports breakable barriers
 * it touches or hits on the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class CrossCollider : MonoBehaviour
    {
        private BoxCollider[] mColliders;

        public BoxCollider[] BigCross = new BoxCollider[2];
        public BoxCollider[] LittleCross = new BoxCollider[2];

        private CrossBallType m_Type = CrossBallType.LittleCross;
        List<GameObject> checkedList = new List<GameObject>();

        public void Init(CrossBallType type)
        {
            m_Type = type;
            // LittleCross destroys the BigCross pair and keeps LittleCross; the other type does
            // the reverse.
            BoxCollider[] Temp = m_Type == CrossBallType.LittleCross ? BigCross : LittleCross;
            for (int i = Temp.Length - 1; i >= 0; i--)
            {
                DestroyImmediate(Temp[i]);
            }

            mColliders = m_Type == CrossBallType.LittleCross ? LittleCross : BigCross;
        }

        public void CalculateBalls()
        {
            foreach (var item in mColliders)
            {
                item.enabled = true;
            }
        }

        public void OnTriggerStay(Collider other)
        {
            GameObject go = other.gameObject;
            if (go == null)
            {
                return;
            }

            //过滤已经检测过的球体
            if (checkedList.Contains(go))
            {
                return;
            }

            // Breakable barriers touched by the trigger are reported and never added to
            // checkedList. Other objects are marked checked before the ball lookup, under the
            // collider's own object.
            BarrierBase barrier = other.GetComponent<BarrierBase>();

            if (barrier != null)
            {
                if(barrier.CanBreak())
                {
                    BallGameManager.Instance.DataPool.AddBarriersByCross(other.GetComponent<BarrierBase>());
                }
                return;
            }
            else
            {
                checkedList.Add(go);
            }


            // A collider without BallObjectBase is taken to belong to its parent object; the cross
            // ball's own object, the parent of this script, is skipped.
            if (go.GetComponent<BallObjectBase>() == null)
            {
                go = go.transform.parent.gameObject;
            }

            if (go.GetComponent<BallObjectBase>() == null)
            {
                return;
            }

            if (go == transform.parent.gameObject)
            {
                return;
            }

            Vector3 selfPos = transform.parent.position;
            Vector3 targetPos = go.transform.position;

            Ray ray = new Ray(selfPos, (targetPos - selfPos));

            // Casts only against the Barrier layer over the distance to the target. Cross barriers
            // are ignored, a stone barrier is reported and blocks the ball, and an iron barrier
            // just blocks it.
            RaycastHit[] rayHit = Physics.RaycastAll(ray, Mathf.Abs(Vector3.Distance(selfPos, targetPos)), 1 << (int)BallGameDefine.GameObjectLayer.Barrier);

            for (int i = rayHit.Length - 1; i >= 0; i--)
            {
                BarrierBase rayTemp = rayHit[i].transform.GetComponent<BarrierBase>();
                if (rayTemp.GetBarrierType() == BarrierType.CrossBarrier)
                {
                    continue;
                }
                else if (rayTemp.GetBarrierType() == BarrierType.StoneBarrier)
                {
                    BallGameManager.Instance.DataPool.AddBarriersByCross(rayTemp);
                    return;
                }
                else if (rayTemp.GetBarrierType() == BarrierType.IronBarrier)
                {
                    return;
                }
            }

            BallGameManager.Instance.DataPool.AddSavedBallByCross(go);
        }



    }
}
