/*
 * Shared base for balls and blocks on the board: it holds color, selection, status, save cause and
 * the struct of child roots, and drives the small human figure attached to each object. Setting
 * Selected runs the subclass's HighLight and then IsSelected, and plays a click sound. IsSaved
 * records the cause and then calls SaveSelf and SaveImpact. DestroySelf first turns the figure
 * into a flying animation toward the score, then recycles balls or destroys other objects. Awake
 * caches m_Struct, which the figure methods and Reset use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BallGame
{
    public abstract class BallObjectBase : MonoBehaviour
    {
        private bool m_selected = false;
        public BallObjectStatus m_Status;
        public bool Selected
        {
            get
            {
                return m_selected;
            }
            set
            {
                // Assigning the current value again does nothing, so the highlight, list update
                // and sound fire only on a real change.
                if (m_selected == value)
                {
                    return;
                }

                m_selected = value;
                HighLight();
                IsSelected();

                //播放出战音效
                if (m_selected && this is BallBase)
                {
                    // Counts selected balls without ice balls, after IsSelected has run. 1 or
                    // fewer plays the first click and 12 or more the last; otherwise the enum is
                    // offset, e.g. 5 balls gives Sound_Ball_Click_01 + 4, which relies on the
                    // click sounds being consecutive enum values.
                    List<BallBase> selectedBalls = BallGameManager.Instance.DataPool.GetBallInSelectionByType<BallBase>(typeof(BallBase));

                    for (int i = selectedBalls.Count - 1; i >= 0; i--)
                    {
                        if (selectedBalls[i] is IceBall)
                        {
                            selectedBalls.RemoveAt(i);
                        }
                    }

                    if (selectedBalls.Count >= 12)
                    {
                        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Click_12);
                    }
                    else if (selectedBalls.Count <= 1)
                    {
                        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Click_01);
                    }
                    else
                    {
                        Game.Audio.PlaySound((BallGameDefine.SoundName)((int)BallGameDefine.SoundName.Sound_Ball_Click_01 + selectedBalls.Count - 1));
                    }
                }
                else if(m_selected && this is JellyCube)
                {
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Jelly_Click);
                }
            }
        }

        private ObjectColor m_Color;

        /// <summary>
        /// Only Init can set the color; Reset clears the backing field directly to None.
        /// </summary>
        public ObjectColor Color
        {
            get
            {
                return m_Color;
            }
            private set
            {
                m_Color = value;
            }
        }

        public void Init(ObjectColor color)
        {
            Color = color;
        }

        /// <summary>
        /// Any existing figure is recycled first. When this object type's figure is not switched on
        /// and auto save is not active, the method returns with mAnimator left null.
        /// </summary>
        public void ShowHumanAnim(BallGameDefine.HumanAnimType animType)
        {
            RemoveHumanAnim();

            //没开启每日观看小人开关
            if (!BallGameManager.Instance.DataPool.mTypeManager.IsWatched(GetType()) &&
                !BallGameManager.Instance.isBeAutoSave)
            {
                return;
            }

            mAnimator = BallGameManager.Instance.mFactory.GetHumanAnimator(animType.ToString());
            mAnimator.transform.parent = m_Struct.m_HumanRoot;
            mAnimator.transform.localPosition = Vector3.zero;
            mAnimator.transform.localScale = Vector3.one;
        }

        public void RemoveHumanAnim()
        {
            // Walks children from last to first so indices stay valid if recycling detaches a
            // child.
            for (int i = m_Struct.m_HumanRoot.childCount - 1; i >= 0; i--)
            {
                BallGameManager.Instance.AnimationRecycle.RecycleAnim(m_Struct.m_HumanRoot.GetChild(i).gameObject);
            }
            mAnimator = null;
        }

        public GameObject HightEffect;
        public GameObject mAnimator;

        public List<Collider> DisabledColliders;
        public List<Rigidbody> DisabledRigidbody;

        public abstract void HighLight();
        public abstract void IsSelected();
        protected abstract void SaveSelf();
        protected abstract void SaveImpact();
        public abstract ObjectType GetObjectType();
        public int Uni_ID = -1;

        public SaveCauseFactor m_SaveFactor = SaveCauseFactor.General3Save;

        /// <summary>
        /// Unity's destroyed-object comparison makes a save that arrives after destruction, such as
        /// from a delayed coroutine, do nothing. The factor is stored before SaveSelf and
        /// SaveImpact so those overrides can read it.
        /// </summary>
        public void IsSaved(SaveCauseFactor factor)
        {
            if (this == null || gameObject == null)
            {
                return;
            }

            m_Status = BallObjectStatus.Saving;
            m_SaveFactor = factor;

            SaveSelf();
            SaveImpact();
        }

        public EffectType m_SaveEffect = EffectType.ThreeSaveEffect;

        public void DestroySelf()
        {
            // Only objects reporting ObjectType.Ball go back to the ball pool; blocks are
            // destroyed immediately.
            ShowFlyAnim();
            if (gameObject != null && GetObjectType() == ObjectType.Ball)
            {
                BallGameManager.Instance.BallRecycle.RecycleBall(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public void ShowFlyAnim()
        {
            //显示小人飞行动画
            if (mAnimator != null)
            {
                // Scene world position to screen point to UI world point, so the flying figure
                // starts where the figure stood on the board.
                Vector3 mAnimatorUIPos = Game.GameConfig.m_SceneCamera.WorldToScreenPoint(mAnimator.transform.position);
                Vector3 animPos = Game.GameConfig.m_UICamera.ScreenToWorldPoint(mAnimatorUIPos);
                
                string animName = mAnimator.name;
                BallGameDefine.HumanAnimType humanAnimationType = BallGameDefine.HumanAnimType.huang;

                // Checks figure types 1 to 5 against the current figure's name; the last match
                // wins and huang is kept when none match.
                for (int i = 1; i <= 5; i++)
                {
                    if (animName.Contains(((BallGameDefine.HumanAnimType)i).ToString()))
                    {
                        humanAnimationType = (BallGameDefine.HumanAnimType)i;
                    }
                }

                BallGameManager.Instance.AnimationRecycle.RecycleAnim(mAnimator);

                if (this is IceCube || this is IceBall || this is GlassBall)
                {
                    mAnimator = BallGameManager.Instance.mFactory.GetHumanAnimator(humanAnimationType + "_fei");
                }
                else
                {
                    // Non-ice, non-glass objects pick the flying figure from their color cast to
                    // HumanAnimType.
                    mAnimator = BallGameManager.Instance.mFactory.GetHumanAnimator(((BallGameDefine.HumanAnimType)Color).ToString() + "_fei");
                }

                UtilityTools.ChangeGameObjectLayer(mAnimator.gameObject, BallGameDefine.GameObjectLayer.UI);

                mAnimator.transform.parent = Game.GameConfig.m_AnimationRoot;
                mAnimator.transform.localScale = Vector3.one;
                mAnimator.transform.position = new Vector3(animPos.x, animPos.y, 0);

                Vector3 toPos = BallGameManager.Instance.mBallWin.m_Score.transform.position;

                BezierController animBezier = mAnimator.GetComponent<BezierController>();
                if (animBezier == null)
                {
                    animBezier = mAnimator.AddComponent<BezierController>();
                }
                animBezier.Init(toPos);

                TweenScale animScale = mAnimator.GetComponent<TweenScale>();
                if (animScale == null)
                {
                    animScale = mAnimator.AddComponent<TweenScale>();
                }
                else
                {
                    animScale.ResetToBeginning();
                }
                // from is read after localScale is set to one, so the figure shrinks from 1 to 0.5
                // over 1.5 seconds; a reused tween is rewound first.
                animScale.from = mAnimator.transform.localScale;
                animScale.to = animScale.from * 0.5f;
                animScale.duration = 1.5f;
                animScale.PlayForward();
            }
        }

        public void Awake()
        {
            m_Struct = GetComponent<BallObjectStruct>();
        }

        /// <summary>
        /// Clears m_selected directly, bypassing the Selected setter, so no highlight, list update
        /// or sound runs.
        /// </summary>
        public void Reset()
        {
            if (GetObjectType() == ObjectType.Ball)
            {
                m_Struct.Reset();
            }

            Uni_ID = -1;
            m_Status = BallObjectStatus.None;
            m_selected = false;
            m_Color = ObjectColor.None;
        }

        public BallObjectStruct m_Struct;
    }
}
