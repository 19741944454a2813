/*
 * Builds the ball game's scene objects. Balls come from the ball recycle pool or a loaded prefab,
 * and blocks from loaded prefabs; each gets a behaviour component of the wanted kind, is
 * initialised, and receives a running number as both its Uni_ID and its GameObject name. Balls and
 * blocks keep separate counters, so a ball and a block can carry the same number, and
 * ResetTotalCount restarts both. ConvertBall swaps the behaviour of an existing ball in place
 * while keeping its ID. The remaining methods hand out effects, tips, colliders, dialog boxes,
 * animations and barriers, taking effects and animations from the manager's recycle pools in
 * GetEffect and GetHumanAnimator.
 */
using UnityEngine;
using Framework;

namespace BallGame
{
    public class BallGameFactory
    {

        /// <summary>
        /// Last ID handed to a ball. Each ball creator increments it before assigning, so the first
        /// ball after a reset gets 1.
        /// </summary>
        private int totalBallBaseObjCount;
        public int TotalBallBaseObjCount
        {
            get
            {
                return totalBallBaseObjCount;
            }
            set
            {
                totalBallBaseObjCount = value;
            }
        }

        /// <summary>
        /// Last ID handed to a jelly or ice block, counted apart from balls. Fire blocks and
        /// barriers take no ID.
        /// </summary>
        private int totalBlockBaseObjCount;
        public int TotalBlockBaseObjCount
        {
            get
            {
                return totalBlockBaseObjCount;
            }
            set
            {
                totalBlockBaseObjCount = value;
            }
        }

        /// <summary>
        /// Restarts numbering for balls and blocks. Objects created before the call keep their
        /// numbers, so objects created afterwards can repeat them.
        /// </summary>
        public void ResetTotalCount()
        {
            TotalBlockBaseObjCount = 0;
            TotalBallBaseObjCount = 0;
        }

        /// <summary>
        /// Turns an existing ball into another kind or colour on the same GameObject and returns
        /// it. Returns null when the input is null or has no BallBase. The old component is cloned
        /// first so its ID and ice type survive, every BallObjectBase is then stripped, the new one
        /// is added and initialised, and the clone's ID is copied over before the clone is
        /// destroyed. For IceBall, typeArg picks the ice type, with -1 meaning keep the old one;
        /// for FireBall it is stored as given.
        /// </summary>
        public GameObject ConvertBall(GameObject ballFrom, BallType toType, ObjectColor toColor, int typeArg = -1)
        {
            if (ballFrom == null)
            {
                return null;
            }
            BallObjectBase objTemp = ballFrom.GetComponent<BallObjectBase>();
            if (objTemp == null || !(objTemp is BallBase))
            {
                return null;
            }
            BallBase objectBase = objTemp as BallBase;
            // Same kind and same colour: the ball is returned untouched after an error log.
            if (objectBase.GetBallType() == toType && objectBase.Color == toColor)
            {
                Game.LogError("Type Color Equal Why Convert : " + toType.ToString());
                return ballFrom;
            }

            // Instantiating a component clones its whole GameObject. The copy keeps the old Uni_ID
            // and, for ice balls, the ice type, both of which are read after the original
            // components are gone.
            BallObjectBase oldBallObj = (Object.Instantiate(ballFrom.GetComponent<BallObjectBase>()) as BallObjectBase);
            // Loops in case the ball holds more than one BallObjectBase. DestroyImmediate removes
            // the component at once, so GetComponent stops finding it and the loop ends; a
            // deferred Destroy would leave it in place for the rest of the frame.
            while (ballFrom.GetComponent<BallObjectBase>() != null)
            {
                Object.DestroyImmediate(ballFrom.GetComponent<BallObjectBase>());
            }
            switch (toType)
            {
                case BallType.General:
                    GeneralBall general = ballFrom.AddComponent<GeneralBall>();
                    general.Init(toColor);
                    break;
                case BallType.Cross:
                    CrossBall cross = ballFrom.AddComponent<CrossBall>();
                    // Converted cross balls are always BigCross; CreateCrossBall lets the caller
                    // choose the variant.
                    cross.Init(CrossBallType.BigCross, toColor);
                    break;
                case BallType.Bomb:
                    BombBall bomb = ballFrom.AddComponent<BombBall>();
                    bomb.Init(toColor);
                    break;
                case BallType.IceBall:
                    // Example: an IceBall converted with typeArg -1 keeps its current ice type,
                    // typeArg 2 is cast to the IceBallType with value 2, and a non-ice ball with
                    // -1 becomes ThreeTime.
                    IceBallType iceType = IceBallType.ThreeTime;
                    if (typeArg==-1&&oldBallObj is IceBall)
                    {
                        iceType = (oldBallObj as IceBall).GetIceBallType();
                    }
                    else if (typeArg != -1)
                    {
                        iceType = (IceBallType)typeArg;
                    }
                    IceBall ice = ballFrom.AddComponent<IceBall>();
                    ice.Init(iceType);
                    break;
                // Colour, glass and fire balls ignore toColor.
                case BallType.ColorBall:
                    ColorBall colorBall = ballFrom.AddComponent<ColorBall>();
                    colorBall.Init();
                    break;
                case BallType.Glass:
                    GlassBall glass = ballFrom.AddComponent<GlassBall>();
                    glass.Init();
                    break;
                case BallType.FireBall:
                    FireBall fire = ballFrom.AddComponent<FireBall>();
                    fire.Init();
                    fire.CanNotFiredOtherInTimes = typeArg;
                    break;
                default:
                    {
                        return null;
                    }
            }
            // The new component takes the clone's ID so the ball keeps its identity; the
            // GameObject name is left as it was. The clone is then destroyed.
            ballFrom.GetComponent<BallObjectBase>().Uni_ID = oldBallObj.Uni_ID;
            Object.DestroyImmediate(oldBallObj.gameObject);
            oldBallObj = null;
            return ballFrom;
        }


        /// <summary>
        /// Re-runs Init on the existing GeneralBall with the new colour instead of converting the
        /// ball. Logs and returns false when the object or its GeneralBall is missing.
        /// </summary>
        public bool ChangeGeneralBallColor(GameObject ball, ObjectColor color)
        {
            if (ball == null || ball.GetComponent<GeneralBall>() == null)
            {
                Game.LogError("Ball is Null or GeneralComponent = null");
                return false;
            }

            GeneralBall general = ball.GetComponent<GeneralBall>();
            general.Init(color);
            return true;
        }

        /// <summary>
        /// Takes an unused ball object from the recycle pool, attaches a GeneralBall and numbers
        /// it. The other ball creators follow the same order. Example: after ResetTotalCount the
        /// first call sets Uni_ID 1 and names the object "1", and the next call gives 2.
        /// </summary>
        public GameObject CreateGeneralBall(ObjectColor color)
        {
            GameObject ball = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            GeneralBall general = ball.AddComponent<GeneralBall>();
            general.Init(color);
            TotalBallBaseObjCount++;
            general.Uni_ID = TotalBallBaseObjCount;
            ball.name = TotalBallBaseObjCount.ToString();
            return ball;
        }
        public GameObject CreateBombBall(ObjectColor color)
        {
            GameObject bomb = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            BombBall bombBall = bomb.AddComponent<BombBall>();
            bombBall.Init(color);
            TotalBallBaseObjCount++;
            bombBall.Uni_ID = TotalBallBaseObjCount;
            bomb.name = TotalBallBaseObjCount.ToString();
            return bomb;
        }
        public GameObject CreateCrossBall(CrossBallType type, ObjectColor color)
        {
            // None is replaced by Blue, so a created cross ball always has a colour.
            if (color == ObjectColor.None)
            {
                color = ObjectColor.Blue;
            }
            GameObject cross = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            CrossBall crossBall = cross.AddComponent<CrossBall>();
            crossBall.Init(type, color);
            TotalBallBaseObjCount++;
            crossBall.Uni_ID = TotalBallBaseObjCount;
            cross.name = TotalBallBaseObjCount.ToString();
            return cross;
        }

        public GameObject CreateColorBall()
        {
            GameObject colorBall = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            ColorBall color = colorBall.AddComponent<ColorBall>();
            color.Init();
            TotalBallBaseObjCount++;
            color.Uni_ID = TotalBallBaseObjCount;
            colorBall.name = TotalBallBaseObjCount.ToString();
            return colorBall;
        }

        public GameObject CreateIceBall(IceBallType type)
        {
            GameObject iceBall = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            IceBall ice = iceBall.AddComponent<IceBall>();
            ice.Init(type);
            TotalBallBaseObjCount++;
            ice.Uni_ID = TotalBallBaseObjCount;
            iceBall.name = TotalBallBaseObjCount.ToString();
            return iceBall;
        }

        /// <summary>
        /// Unlike most ball creators, this one loads a fresh prefab instead of using the pool, and
        /// it adds 20 to the prefab Rigidbody's mass.
        /// </summary>
        public GameObject CreateGlassBall()
        {
            GameObject glassBall = Game.Resource.LoadPrefab("BallGame/Ball/Glass");
            glassBall.GetComponent<Rigidbody>().mass += 20f;
            GlassBall glass = glassBall.AddComponent<GlassBall>();
            glass.Init();
            TotalBallBaseObjCount++;
            glass.Uni_ID = TotalBallBaseObjCount;
            glassBall.name = TotalBallBaseObjCount.ToString();
            return glassBall;
        }
        public GameObject CreateFireBall()
        {
            GameObject fireBall = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            FireBall fire = fireBall.AddComponent<FireBall>();
            fire.Init();
            TotalBallBaseObjCount++;
            fire.Uni_ID = TotalBallBaseObjCount;
            fireBall.name = TotalBallBaseObjCount.ToString();
            return fireBall;
        }

        /// <summary>
        /// Times is handed unchanged to TimeBall.Init together with the colour.
        /// </summary>
        public GameObject CreateTimeBall(int Times, ObjectColor color)
        {
            GameObject timeBall = BallGameManager.Instance.BallRecycle.GetUnUseBall();
            TimeBall timeObj = timeBall.AddComponent<TimeBall>();
            timeObj.Init(Times, color);
            TotalBallBaseObjCount++;
            timeObj.Uni_ID = TotalBallBaseObjCount;
            timeBall.name = TotalBallBaseObjCount.ToString();
            return timeBall;
        }

        /// <summary>
        /// Loads a jelly prefab and numbers it from the block counter, so jelly block 1 and ball 1
        /// both end up named "1".
        /// </summary>
        public GameObject CreateJelly(ObjectColor color)
        {
            GameObject jelly = Game.Resource.LoadPrefab("BallGame/Ball/Jelly");
            JellyCube cube = jelly.AddComponent<JellyCube>();
            cube.Init(color);
            TotalBlockBaseObjCount++;
            cube.Uni_ID = TotalBlockBaseObjCount;
            jelly.name = TotalBlockBaseObjCount.ToString();
            return jelly;
        }

        /// <summary>
        /// Loads an ice block prefab, initialises it with the given IceType and numbers it from the
        /// block counter like CreateJelly.
        /// </summary>
        public GameObject CreateIce(IceType iceType)
        {
            GameObject ice = Game.Resource.LoadPrefab("BallGame/Ball/Ice");
            IceCube cube = ice.AddComponent<IceCube>();
            cube.Init(iceType);
            TotalBlockBaseObjCount++;
            cube.Uni_ID = TotalBlockBaseObjCount;
            ice.name = TotalBlockBaseObjCount.ToString();
            return ice;
        }

        /// <summary>
        /// Builds an empty GameObject with a SpriteRenderer and sets its sprite by tip kind. For
        /// any kind not listed, the renderer is left without a sprite set by this method.
        /// </summary>
        public GameObject CreateSpecialBallTip(SpecialBallTips type)
        {
            GameObject baseTip = new GameObject();
            baseTip.AddComponent<SpriteRenderer>();
            switch (type)
            {
                case SpecialBallTips.LittleCross:
                    {
                        UtilityTools.SetBallGameSpriteRender(baseTip, "icon_sz");
                    }
                    break;
                case SpecialBallTips.BigCross:
                    {
                        UtilityTools.SetBallGameSpriteRender(baseTip, "icon_sz1");
                    }
                    break;
                case SpecialBallTips.BombBall:
                    {
                        UtilityTools.SetBallGameSpriteRender(baseTip, "icon_bomb");
                    }
                    break;
                case SpecialBallTips.ColorBall:
                    {
                        UtilityTools.SetBallGameSpriteRender(baseTip, "icon_cai1");
                    }
                    break;
                default:
                    break;
            }
            return baseTip;
        }

        /// <summary>
        /// Loads the highlight effect with rotation and scale reset. Its alpha is 0.3 while the
        /// guide background mask is active and fully opaque otherwise.
        /// </summary>
        public GameObject CreateHighLight()
        {
            GameObject effect = Game.Resource.LoadEffect("HighEffect");
            effect.transform.rotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;
            // SpriteRenderer.color returns a struct copy, so the alpha is changed on the local
            // value and written back below.
            Color color = effect.GetComponent<SpriteRenderer>().color;
            if (BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.activeSelf)
            {
                color.a = 0.3f;
            }
            else
            {
                color.a = 1f;
            }
            effect.GetComponent<SpriteRenderer>().color = color;
            return effect;
        }

        /// <summary>
        /// Reuses a pooled effect of the given type and parents it under effectRoot, or under the
        /// scene's EffectRoot when none is given. It then activates the effect, restarts every
        /// child particle system and attaches an EffectRecycleTools component.
        /// </summary>
        public GameObject GetEffect(EffectType effectType, Transform effectRoot = null)
        {
            GameObject effect = BallGameManager.Instance.EffectRecycle.GetUnuseEffect(effectType);
            if (effectRoot == null)
            {
                effectRoot = BallGameManager.Instance.mBallGameSceneManager.EffectRoot;
            }
            effect.transform.parent = effectRoot;
            effect.SetActive(true);
            ParticleSystem[] allparticle = effect.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < allparticle.Length; i++)
            {
                // Clearing before Play drops any particles left from the effect's earlier use.
                allparticle[i].Clear();
                allparticle[i].Play();
            }
            effect.AddComponent<EffectRecycleTools>();
            return effect;
        }

        /// <summary>
        /// Loads a new instance of the effect resource mapped to effectType, resets its rotation
        /// and scale, and names it after the enum member. Only the star and success-box background
        /// effects are moved to the BallGameBox layer; the others keep the prefab's layer.
        /// </summary>
        public GameObject CreateEffect(EffectType effectType)
        {
            GameObject effect = null;
            switch (effectType)
            {
                case EffectType.BlastEffect:
                    effect = Game.Resource.LoadEffect("hebao_effect");
                    break;
                case EffectType.LittleCrossEffect:
                    effect = Game.Resource.LoadEffect("shizi_effect");
                    break;
                case EffectType.BigCrossEffect:
                    effect = Game.Resource.LoadEffect("bigshizi_effect");
                    break;
                case EffectType.StarEffect:
                    effect = Game.Resource.LoadEffect("award_effect");
                    UtilityTools.ChangeGameObjectLayer(effect, BallGameDefine.GameObjectLayer.BallGameBox);
                    break;
                case EffectType.BallSuccessBoxBGEffect:
                    effect = Game.Resource.LoadEffect("bg_effect");
                    UtilityTools.ChangeGameObjectLayer(effect, BallGameDefine.GameObjectLayer.BallGameBox);
                    break;
                case EffectType.BombEffect:
                    effect = Game.Resource.LoadEffect("huanbao_effect");
                    break;
                case EffectType.TipsEffect:
                    effect = Game.Resource.LoadEffect("tishi_effect");
                    break;
                case EffectType.TwinkleEffect:
                    effect = Game.Resource.LoadEffect("pinlv_effect");
                    break;
                case EffectType.IceBrokenEffect:
                    effect = Game.Resource.LoadEffect("bingsui_effect");
                    break;
                case EffectType.IceSavedEffect:
                    effect = Game.Resource.LoadEffect("bingbao_effect");
                    break;
                case EffectType.IceBallSavedEffect:
                    effect = Game.Resource.LoadEffect("wusui_effect");
                    break;
                case EffectType.FireBallEffect:
                    effect = Game.Resource.LoadEffect("huo1_effect");
                    break;
                case EffectType.ShiZhiEffect:
                    effect = Game.Resource.LoadEffect("shizibomb_effect");
                    break;
                case EffectType.StoneBrokeEffect:
                    effect = Game.Resource.LoadEffect("yansui_effect");
                    break;
                case EffectType.SpriteFlyEndEffect:
                    effect = Game.Resource.LoadEffect("spritebomb_effect");
                    break;
                case EffectType.UsePropEffect:
                    effect = Game.Resource.LoadEffect("change_effect");
                    break;
                case EffectType.FireBallSavedEffect:
                    effect = Game.Resource.LoadEffect("huomie_effect");
                    break;
                case EffectType.RefreshPropEffect:
                    effect = Game.Resource.LoadEffect("reset_effect");
                    break;
                case EffectType.AddTimePropEffect:
                    effect = Game.Resource.LoadEffect("addtime_effect");
                    break;
                case EffectType.ThreeSaveEffect:
                    effect = Game.Resource.LoadEffect("baozha3_effect");
                    break;
                case EffectType.FourSaveEffect:
                    effect = Game.Resource.LoadEffect("baozha4_effect");
                    break;
                case EffectType.FiveSaveEffect:
                    effect = Game.Resource.LoadEffect("baozha5_effect");
                    break;
                case EffectType.SpecialBallTipEffect:
                    effect = Game.Resource.LoadEffect("bombtishi_effect");
                    break;
                case EffectType.ColorBallSaveEffect:
                    effect = Game.Resource.LoadEffect("colourb_effect");
                    break;
                default:
                    break;
            }
            effect.transform.rotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;
            effect.name = effectType.ToString();
            return effect;
        }

        public GameObject CreatePrompt()
        {
            return Game.Resource.LoadEffect("Prompt");
        }

        /// <summary>
        /// Loads the cross collider prefab, whose CrossCollider already comes with the prefab
        /// rather than being added here. It then sets the cross type and moves the object to the
        /// Scene layer.
        /// </summary>
        public GameObject CreateCrossCollider(CrossBallType type)
        {
            GameObject cross = Game.Resource.LoadPrefab("BallGame/Ball/CrossCollider");
            CrossCollider crossColldier = cross.GetComponent<CrossCollider>();
            crossColldier.Init(type);
            UtilityTools.ChangeGameObjectLayer(cross, BallGameDefine.GameObjectLayer.Scene);
            return cross;
        }

        /// <summary>
        /// Returns a new fail or success dialog prefab; any other box type yields null.
        /// </summary>
        public GameObject CreateBallGameBox(BallGameBoxType type)
        {
            GameObject box = null;
            switch (type)
            {
                case BallGameBoxType.Fail:
                    {
                        box = Game.Resource.LoadPrefab("BallGame/Window/MessageBox_BallGameFail");
                        break;
                    }
                case BallGameBoxType.Success:
                    {
                        box = Game.Resource.LoadPrefab("BallGame/Window/MessageBox_BallGameSuccess");
                        break;
                    }
                default:
                    break;
            }
            return box;
        }

        /// <summary>
        /// Pulls a pooled animation object by name, names it after aniName, activates it and clears
        /// its local rotation.
        /// </summary>
        public GameObject GetHumanAnimator(string aniName)
        {
            GameObject anim = BallGameManager.Instance.AnimationRecycle.GetUnuseAnimObj(aniName);
            anim.name = aniName;
            anim.SetActive(true);
            anim.transform.localRotation = Quaternion.identity;
            return anim;
        }

        /// <summary>
        /// The prefab path is built from the enum member's name, so each BallGamePropsAnims value
        /// must match a prefab under BallGame/GameProps.
        /// </summary>
        public GameObject CreatePropsAnim(BallGamePropsAnims anim)
        {
            return Game.Resource.LoadPrefab("BallGame/GameProps/" + anim.ToString());
        }

        /// <summary>
        /// Fire blocks are loaded and initialised but get neither a counter ID nor a numeric name.
        /// </summary>
        public GameObject CreateFireBlock()
        {
            GameObject block = Game.Resource.LoadPrefab("BallGame/Ball/FireBlock");
            FireBlock blockScript=block.AddComponent<FireBlock>();
            blockScript.Init();
            return block;
        }

        /// <summary>
        /// Loads the barrier prefab named after the icon, then picks its behaviour by which
        /// BallGameDefine group contains that name, checking Cross, then Stone, then Iron. A name
        /// found in none of them gets no barrier component here.
        /// </summary>
        public GameObject CreateBarrier(BarrierIcon barrierIcon)
        {
            GameObject barrier = Game.Resource.LoadPrefab("BallGame/Barriers/" + barrierIcon.ToString());
            if (BallGameDefine.BarrierType_Cross.Contains(barrierIcon.ToString()))
            {
                barrier.AddComponent<CrossBarrier>();
            }
            else if (BallGameDefine.BarrierType_Stone.Contains(barrierIcon.ToString()))
            {
                barrier.AddComponent<StoneBarrier>();
            }
            else if (BallGameDefine.BarrierType_Iron.Contains(barrierIcon.ToString()))
            {
                barrier.AddComponent<IronBarrier>();
            }
            return barrier;
        }

    }
}
