/*
 * Colored jelly block that is selected like a ball and, when saved, frees the ice cubes the
 * DataPool reports as nearest. SaveSelf counts the jelly in the DataPool and plays a sound.
 * SaveImpact saves each of those ice cubes with the JellyCube cause and then destroys the jelly,
 * so the ice is handled before the jelly goes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class JellyCube : BlockBase
    {
        /// <summary>
        /// Hides the base Init; the color cast to JellyIcon names the sprites, and cast to
        /// HumanAnimType picks the figure.
        /// </summary>
        public void Init(ObjectColor color)
        {
            base.Init(color);
            UtilityTools.SetBallGameSpriteRender(gameObject, ((JellyIcon)Color).ToString());
            UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, ((JellyIcon)Color).ToString() + "_mask");


            //这里通过颜色给小人指定动画
            ShowHumanAnim((BallGameDefine.HumanAnimType)color);
        }

        public override BlockType GetBlockType()
        {
            return BlockType.Jelly;
        }

        protected override void SaveSelf()
        {
            BallGameManager.Instance.DataPool.OnJellyCubeSaved();
            
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Jelly_Broken);
        }

        protected override void SaveImpact()
        {
            //解救jellycube周边的IceCube
            List<IceCube> IceCubeList = BallGameManager.Instance.DataPool.GetNearestIceCubeList(transform.position);

            // The break sound plays a second time when at least one ice cube is freed.
            if (IceCubeList.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Jelly_Broken);
                for (int i = IceCubeList.Count - 1; i >= 0; i--)
                {
                    IceCubeList[i].IsSaved(SaveCauseFactor.JellyCube);
                }
            }

            DestroySelf();
        }

        public override void HighLight()
        {
            //选中球体光效
            if (Selected)
            {
                if (HightEffect == null)
                {
                    HightEffect = BallGameManager.Instance.mFactory.CreateHighLight();
                    HightEffect.transform.parent = m_Struct.m_EffectRoot;
                    HightEffect.transform.localPosition = Vector3.zero;

                    // Alpha is chosen once, when the glow is built: 0.7 with the guide mask on and
                    // 1 otherwise. A glow that is reactivated keeps its alpha. Unlike on balls,
                    // the glow sits at local zero.
                    Color tempColor = HightEffect.GetComponent<SpriteRenderer>().color;
                    //遮罩开启时alpha为0.7
                    if (BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.activeSelf)
                    {
                        tempColor.a = 0.7f;
                    }
                    else//遮罩未开启时alpha为1
                    {
                        tempColor.a = 1;
                    }
                    HightEffect.GetComponent<SpriteRenderer>().color = tempColor;
                }
                else
                {
                    HightEffect.SetActive(true);
                }
            }
            else if (HightEffect != null)
            {
                HightEffect.SetActive(false);
                GameObject.Destroy(HightEffect);
                HightEffect = null;
            }
        }

        /// <summary>
        /// Keeps the DataPool selection list in step with Selected; the setter calls this after
        /// HighLight.
        /// </summary>
        public override void IsSelected()
        {
            if (Selected)
            {
                BallGameManager.Instance.DataPool.AddBallToSelectedList(this);
            }
            else
            {
                BallGameManager.Instance.DataPool.RemoveBallFromSelectedList(this);
            }
        }
    }
}
