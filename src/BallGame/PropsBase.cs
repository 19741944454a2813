/*
 * Base class for usable props, defining the use sequence that subclasses plug into. UseOn copies
 * the target list and calls BeforeUse. The default BeforeUse goes straight to BeforeUseFinished,
 * which marks the prop as animating, calls PlayAnim and stores the optional argument.
 * OnUseFinished drops the targets, records the use of this prop type in the data pool and leaves
 * props mode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public abstract class PropsBase
    {
        /// <summary>
        /// 目的球
        /// </summary>
        public List<BallObjectBase> aimBalls = new List<BallObjectBase>();
        /// <summary>
        /// 道具参数，用于特殊道具(画笔)
        /// </summary>
        protected object myArg;

        /// <summary>
        /// 可道具作用的对象列表
        /// </summary>
        public abstract List<BallObjectBase> GetAimBallList();

        /// <summary>
        /// 对目标产生作用
        /// </summary>
        public virtual void UseOn(List<BallObjectBase> aimBalls)
        {
            // A copy is taken so later changes to the caller's list don't alter the targets.
            this.aimBalls = new List<BallObjectBase>(aimBalls);

            //执行使用前的一些操作
            BeforeUse();
        }

        /// <summary>
        /// 使用前的一些操作完成后，执行这些操作
        /// </summary>
        protected void BeforeUseFinished(object arg = null)
        {
            isPlayingAnim = true;
            //播放动画
            PlayAnim();
            // myArg is set after PlayAnim returns, so PlayAnim itself can't read the new argument.
            myArg = arg;
        }

        /// <summary>
        /// 当道具使用完毕后(在播放动画结束后)必须调用此函数
        /// </summary>
        public void OnUseFinished()
        {
            aimBalls.Clear();
            // aimBalls is null after this, so it must be reassigned, as UseOn does, before the
            // prop is used again.
            aimBalls = null;

            Game.DataPool.UseProps(GetPropsType());
            BallGameManager.Instance.mPropsManager.QuitPropsMode();
        }

        /// <summary>
        /// 开始使用道具
        /// </summary>
        public abstract void BeginUse();

        /// <summary>
        /// 在执行道具使用前的操作（比如画笔需要先弹出选色器）
        /// </summary>
        public virtual void BeforeUse()
        {
            BeforeUseFinished();
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        public abstract void PlayAnim();

        /// <summary>
        /// 是否处于播放动画的过程
        /// </summary>
        public bool isPlayingAnim = false;

        /// <summary>
        /// 获取道具按钮所在的标签ID
        /// </summary>
        public abstract int GetMyTabID();

        /// <summary>
        /// 获取道具类型
        /// </summary>
        public abstract BallGamePropsType GetPropsType();

        public virtual bool IsAutoUse()
        {
            return false;
        }

        public virtual void AutoUse()
        {

        }
    }
}
