/*
 * Gives a ball object lazy, cached access to its child nodes (the human anchor, effect root,
 * highlight, mask and label) and restores them to a neutral state. Each getter looks its child up
 * by path on first use and reuses the result afterwards. Reset uses these getters to show the
 * mask, hide the highlight and label, empty the human and effect anchors, and re-enable colliders.
 */
using UnityEngine;
using BallGame;

namespace BallGame
{
    public class BallObjectStruct : MonoBehaviour
    {
        /// <summary>
        /// (根节点必须为BallObject对象)
        /// </summary>
        private Transform _HumanRoot;
        /// <summary>
        /// 获取特效挂接点(根节点必须为BallObject对象)
        /// </summary>
        private Transform _EffectRoot;
        /// <summary>
        /// (根节点必须为BallObject对象)
        /// </summary>
        private GameObject _HighLight;

        private GameObject _Mask;

        private GameObject _Label;

        /// <summary>
        /// (根节点必须为BallObject对象)
        /// </summary>
        public Transform m_HumanRoot
        {
            get
            {
                // The lookup is relative to this transform, so "trigger/human" must exist beneath
                // it; a failed lookup stays null and is retried on the next call.
                if (_HumanRoot == null)
                {
                    _HumanRoot = transform.FindChild("trigger/human");
                }
                return _HumanRoot;
            }
        }

        /// <summary>
        /// 获取特效挂接点(根节点必须为BallObject对象)
        /// </summary>
        public Transform m_EffectRoot
        {
            get
            {
                if (_EffectRoot == null)
                {
                    _EffectRoot = transform.FindChild("EffectRoot");
                }
                return _EffectRoot;
            }
        }
        /// <summary>
        /// (根节点必须为BallObject对象)
        /// </summary>
        public GameObject m_HighLight
        {
            get
            {
                if (_HighLight == null)
                {
                    // The GameObject getters read .gameObject on the lookup result, so the named
                    // child must exist or this throws.
                    _HighLight = transform.FindChild("HighLight").gameObject;
                }

                return _HighLight;
            }
        }

        public GameObject m_Mask
        {
            get
            {
                if (_Mask == null)
                {
                    _Mask = transform.FindChild("Mask").gameObject;
                }
                return _Mask;
            }
        }

        public GameObject m_Label
        {
            get
            {
                if (_Label == null)
                {
                    _Label = transform.FindChild("Label").gameObject;
                }
                return _Label;
            }
        }

        /// <summary>
        /// 恢复到小球正常状态
        /// </summary>
        public void Reset()
        {
            m_Mask.SetActive(true);
            m_HighLight.SetActive(false);
            m_Label.SetActive(false);

            //recycle all anim to animaRecycle
            while (m_HumanRoot.childCount > 0)
            {
                BallGameManager.Instance.AnimationRecycle.RecycleAnim(m_HumanRoot.GetChild(0).gameObject);
            }

            //destroy all effect
            while (m_EffectRoot.childCount > 0)
            {
                MonoBehaviour.DestroyImmediate(m_EffectRoot.GetChild(0).gameObject);
            }

            // Without includeInactive, only colliders on active objects in the hierarchy are found
            // and re-enabled.
            Collider[] refreshColliders = this.GetComponentsInChildren<Collider>();
            for (int i = 0; i < refreshColliders.Length; i++)
            {
                refreshColliders[i].enabled = true;
            }
        }

    }
}
