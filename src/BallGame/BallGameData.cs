/*
 * Tracks one level of the ball game: the level row from the data table, moves used against moves
 * allowed, the chain of objects the player is selecting, and lists collected during cross saves.
 * Init must succeed first, because most getters look up the table row through LevelID. During a
 * chain, CheckIfCanSelected gates each candidate, AddBallToSelectedList records it and
 * CheckSelectedBall unmarks entries that lost every neighbour. SaveSelectedBall then decides
 * whether the chain counts, applies colour-ball effects, advances Times and passes a copy of the
 * chain to the save manager. Scene queries walk the Spawn and IceRoot children; layout methods
 * parse '|'-separated table cells.
 */
using Framework;
using Framework.Data;
using Framework.Event;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// Per-level state and rules; reaches the scene, factory, save and guide managers through
    /// BallGameManager.Instance.
    /// </summary>
    public class BallGameData
    {
        /// <summary>
        /// Key for every DataTable.GetFubenCityByID lookup below; only Init and Destroy change it.
        /// </summary>
        public int LevelID
        {
            get;
            private set;
        }

        /// <summary>
        /// Rejects a negative ID or one with no table row, logging and returning false before any
        /// field changes. On success it zeroes the move counters, forgets the fire-ball record and
        /// drops both cached type lists so GetBallTypeByIndexRange rebuilds them for the new level.
        /// </summary>
        public bool Init(int cityID)
        {
            if (cityID < 0 ||  DataTable.GetFubenCityByID(cityID) == null)
            {
                Game.LogError("Ball Game Fuben City ID Wrong : " + cityID);
                return false;
            }

            LevelID = cityID;
            Times = 0;
            ExtraTimes = 0;

            RecordFireBallSaved.Clear();

            AllIceBallType = null;
            AllTimeBallType = null;

            // Runs last, so the type manager is handed this object after LevelID and the counters
            // already hold the new level's values.
            mTypeManager.Init(this);

            return true;
        }
        #region Data Field

        /// <summary>
        /// Receives the per-type save notifications from the On...Saved methods further down.
        /// </summary>
        public BallGameTypeManager mTypeManager = new BallGameTypeManager();

        bool m_HasSpecialBallSelected = false;
        /// <summary>
        /// RemoveBallFromSelectedList is the only method in this class that recomputes this flag,
        /// and only when the removed entry is a Cross or Bomb ball; other code sets it through the
        /// public setter.
        /// </summary>
        public bool HasSpecialBallSelected
        {
            get { return m_HasSpecialBallSelected; }
            set { m_HasSpecialBallSelected = value; }
        }

        /// <summary>
        /// 是否可以选择
        /// </summary>
        private bool canSelection = true;

        /// <summary>
        /// Setting the property true reopens selection, but the getter switches it back off while
        /// Times is at or above TotalTimes.
        /// </summary>
        public bool CanSelection
        {
            get 
            {
                // This latches: with TotalTimes 20 and Times 20 the backing field becomes false,
                // and it stays false after BuyExtraTimes raises the total to 25 until something
                // assigns CanSelection = true.
                if (this.Times >= this.TotalTimes)
                    canSelection = false;
                return canSelection;
            }
            set { canSelection = value; }
        }

        #endregion

        #region Selected Ball Operator
        /// <summary>
        /// 目前被选中的 Ball
        /// </summary>
        private List<BallObjectBase> SelectedBall = new List<BallObjectBase>();

        /// <summary>
        /// Duplicates are ignored, so each object appears once. Insertion order matters:
        /// GetSelectedBallColor takes the first non-colour entry and CheckIfBigCross reads indexes
        /// 0 to 3.
        /// </summary>
        public void AddBallToSelectedList(BallObjectBase ball)
        {
            if (!SelectedBall.Contains(ball))
                SelectedBall.Add(ball);
        }

        /// <summary>
        /// The ball argument must not be null, since its object type is read even when it was not
        /// in the list.
        /// </summary>
        public void RemoveBallFromSelectedList(BallObjectBase ball)
        {
            if (SelectedBall.Contains(ball))
                SelectedBall.Remove(ball);

            // Only the removal of a Cross or Bomb ball triggers a rescan; removing any other
            // object leaves HasSpecialBallSelected as it was.
            if (ball.GetObjectType() == ObjectType.Ball)
            {
                if ((ball as BallBase).GetBallType() == BallType.Cross ||
                    (ball as BallBase).GetBallType() == BallType.Bomb)
                {
                    // The flag ends true if another Cross or Bomb ball is still selected and false
                    // once the last one is gone.
                    foreach (var obj in SelectedBall)
                    {
                        if (obj.GetObjectType() == ObjectType.Ball)
                        {
                            if ((obj as BallBase).GetBallType() == BallType.Cross ||
                    (obj as BallBase).GetBallType() == BallType.Bomb)
                            {
                                HasSpecialBallSelected = true;
                                return;
                            }
                        }
                    }
                    HasSpecialBallSelected = false;
                }
            }
        }

        public int SelectedBallCount
        {
            get { return SelectedBall.Count; }
        }

        /// <summary>
        /// Unmarks every selected entry that has no other selected entry within reach, setting its
        /// Selected property to false. Does nothing with zero or one entries or in guide mode, and
        /// abandons the whole pass as soon as it meets a null entry.
        /// </summary>
        public void CheckSelectedBall()
        {
            if (SelectedBall.Count <= 1)
                return;

            if (BallGameManager.Instance.isGuide)
                return;

            float checkDistance = BallGameDefine.CheckSelectedDistanceBall;

            // Both loops run from the end of the list, so each entry is compared against all
            // others regardless of order.
            for (int i = SelectedBall.Count-1; i >= 0; i--)
            {
                int j = SelectedBall.Count - 1;
                for (; j >= 0; j --)
                {
                    if (i == j)
                        continue;

                    if (SelectedBall[i] == null || SelectedBall[j] == null)
                        return;

                    // The range is reset for every pair. It widens or narrows to the block
                    // distance when either object of the pair is a Block.
                    checkDistance = BallGameDefine.CheckSelectedDistanceBall;
                    if (SelectedBall[i].GetObjectType() == ObjectType.Block ||
                        SelectedBall[j].GetObjectType() == ObjectType.Block)
                    {
                        checkDistance = BallGameDefine.CheckSelectedDistanceBlock;
                    }
                    
                    if (Vector2.Distance(SelectedBall[i].transform.position, SelectedBall[j].transform.position) < checkDistance)
                    {
                        break;
                    }
                }

                // j only reaches -1 when the inner loop ran out without a break, which means no
                // neighbour was in range.
                if (j >= 0)
                    continue;

                //说明这个不在距离里面了
                SelectedBall[i].Selected = false;
            }
        }

        /// <summary>
        /// In guide mode only the guide's own ball is accepted, and only once the guide has moved
        /// past BeingInit. Otherwise the candidate must be within range of at least one selected
        /// entry and also match by colour. With nothing selected the loop never runs and the result
        /// is false.
        /// </summary>
        public bool CheckIfCanSelected(BallObjectBase ballObj)
        {
            if (BallGameManager.Instance.isGuide)
            {
                if (BallGameManager.Instance.mBallGameGuideManager.CheckBallIsGuideBall(ballObj)
                    && BallGameManager.Instance.mBallGameGuideManager.GuideTotalStep > BallGameGuideStep.BeingInit)
                {
                    return true;
                }

                return false;
            }

            //Check valid distance
            for (int i = 0; i < SelectedBallCount; i++)
        	{
                float checkDistance = BallGameDefine.CheckSelectedDistanceBall;

                if (ballObj.GetObjectType() == ObjectType.Block ||
                    SelectedBall[i].GetObjectType() == ObjectType.Block)
                {
                    checkDistance = BallGameDefine.CheckSelectedDistanceBlock;
                }

                if (BallGameManager.Instance.isGuide)
                    checkDistance = float.MaxValue;

                if (ballObj != null && SelectedBall[i] != null &&
                    Vector2.Distance(ballObj.transform.position, SelectedBall[i].transform.position) < checkDistance)
                {
                    // Accepted if the candidate is a ColorBall, has the chain's colour, or the
                    // chain so far is a single ColorBall. Example: chain [red general], blue
                    // general candidate in range gives false; a ColorBall candidate gives true.
                    if (ballObj is ColorBall || ballObj.Color == GetSelectedBallColor() ||
                        (SelectedBallCount == 1 && SelectedBall[0] is ColorBall))
                    {
                        return true;
                    }
                }
        	}

            return false;
        }

        /// <summary>
        /// Returns false while the pointer stays within MouseOutRangeDistance of any live selected
        /// entry, in the XY plane. Otherwise it drops the whole chain, blocks selection and returns
        /// true. With no selection, or in guide mode, it never reports out of range.
        /// </summary>
        public bool CheckIfMouseOutRange(Vector3 mousePos)
        {
            if (BallGameManager.Instance.isGuide)
                return false;

            if (SelectedBallCount <= 0)
                return false;

            for (int i = 0; i < SelectedBallCount; i++)
            {
                // Null or destroyed entries cannot hold the pointer in range; if every entry is
                // like this, the pointer counts as out of range.
                if (SelectedBall[i] == null || SelectedBall[i].gameObject == null)
                {
                    continue;
                }

                if (Vector2.Distance(mousePos ,SelectedBall[i].transform.position) < BallGameDefine.MouseOutRangeDistance)
                {
                    return false;
                }
            }

            //超过距离，清除
            ClearSelect();
            // Selection stays blocked until something assigns CanSelection = true again.
            this.CanSelection = false;
            return true;
        }

        /// <summary>
        /// Each entry's Selected flag is reset before the list is emptied, so every entry must be
        /// non-null here.
        /// </summary>
        public void ClearSelect()
        {
            for (int i = SelectedBall.Count - 1; i >= 0; i--)
            {
                SelectedBall[i].Selected = false;
            }

            SelectedBall.Clear();
        }

        /// <summary>
        /// The gates run in order. An empty chain does nothing. A single ball in the props guide
        /// goes to the guide instead of being saved. A single ball counts only if it is a Bomb or
        /// Cross. Two balls count only with a ColorBall among them. A plain chain therefore needs
        /// at least three balls.
        /// </summary>
        public void SaveSelectedBall()
        {
            BallGameManager gameMgr = BallGameManager.Instance;

            if (SelectedBall.Count <= 0)
                return;

            if (this.SelectedBall.Count == 1 && gameMgr.isGuide && gameMgr.mBallGameGuideManager.IsPropsGuideMode())
            {
                gameMgr.mBallGameGuideManager.OnPropsGuideUseOn(SelectedBall[0]);
                return;
            }

            if (this.SelectedBall.Count == 1 &&
                !(SelectedBall[0] is BombBall) && 
                !(SelectedBall[0] is CrossBall))
                return;

            if (this.SelectedBall.Count == 2 && !HasColorBallSelected())
                return;

            // One bomb sound is played however many bombs or crosses the chain holds.
            if (GetBallInSelectionByType<BombBall>(typeof(BombBall)).Count > 0 ||
                GetBallInSelectionByType<CrossBall>(typeof(CrossBall)).Count > 0)
            {
                // Bomb Ball Or Cross Ball
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
            }

            // The guide is told only after the gates above, so rejected chains never advance it.
            if (gameMgr.isGuide)
                gameMgr.mBallGameGuideManager.OnGuideBallSaved();

            // Taken before any conversion. ConvertBallBySavedColorBall swaps entries one for one,
            // so the chain length is the same either way.
            int count = SelectedBall.Count;

            if (HasColorBallSelected())
            {
                List<ColorBall> colorBallList = GetBallInSelectionByType<ColorBall>(typeof(ColorBall));

                // Two or more colour balls clear the field: every spawned ball is queued for
                // saving except ColorBall, Glass, IceBall and FireBall types.
                if (colorBallList.Count >= 2)
                {
                    //全部是ColorBall,消除场上所有Ball

                    if (colorBallList.Count == count)
                    {
                        // The extra bomb sound is played only when the whole chain is colour balls
                        // and the field holds a bomb or cross.
                        if (GetBallInSpawnByType<BombBall>(typeof(BombBall)).Count > 0 ||
                            GetBallInSpawnByType<CrossBall>(typeof(CrossBall)).Count > 0)
                        {
                            // Bomb Ball Or Cross Ball
                            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
                        }
                    }

                    Transform root = gameMgr.mBallGameSceneManager.Spawn.transform;
                    // Walking the children backwards keeps the remaining indexes valid if saving
                    // detaches a child during the loop. Each child is expected to carry a BallBase
                    // component.
                    for (int i = root.childCount - 1; i >= 0; i--)
                    {
                        BallBase ball = root.GetChild(i).GetComponent<BallBase>();

                        if(ball.GetBallType() == BallType.ColorBall ||
                           ball.GetBallType() == BallType.Glass ||
                            ball.GetBallType() == BallType.IceBall || 
                            ball.GetBallType() == BallType.FireBall)
                            continue;

                        gameMgr.BallSaveManager.PushBallToSave(ball, SaveCauseFactor.ColorBall, true);
                    }
                }
                else
                {
                    //把 Ball 转化为特殊的Ball 并保存
                    ConvertBallBySavedColorBall();

                    foreach (ColorBall colorBall in colorBallList)
                    {
                        colorBall.mAimColor = GetSelectedBallColor();
                    }

                }
            }

            // A lone Bomb or Cross save costs no move. Example: a chain of 1 leaves Times
            // unchanged, while a chain of 3 raises it by one.
            if (count != 1)
                IncreaseTimes();

            // A new list is passed, so the later ClearSelect or other edits of SelectedBall do not
            // change what the save manager received.
            gameMgr.BallSaveManager.SaveSelectedBall(new List<BallObjectBase>(SelectedBall));
        }

        /// <summary>
        /// A selected bomb takes priority over a cross. Every spawned ball of the first bomb's or
        /// cross's colour, except colour and bomb balls, is rebuilt as that special type. The cross
        /// size is BigCross if any selected cross is big, otherwise LittleCross.
        /// </summary>
        public void ConvertBallBySavedColorBall()
        {
            int convertCount = 0;
            List<BombBall> bomb = GetBallInSelectionByType<BombBall>(typeof(BombBall));
            List<CrossBall> cross = GetBallInSelectionByType<CrossBall>(typeof(CrossBall));

            if (bomb.Count > 0)
            {
                ObjectColor color = bomb[0].Color;
                // ballList is its own list, so replacing scene objects during the loop does not
                // disturb its indexes.
                List<BallObjectBase> ballList = GetBallInSpawnByColor(color);
                for (int i = ballList.Count - 1; i >= 0; i--)
                {
                    if (ballList[i] is ColorBall || ballList[i] is BombBall)
                        continue;

                    // A converted ball that was in the chain is swapped for its replacement, which
                    // goes to the end of the list. This way the save receives the new objects.
                    if (SelectedBall.Contains(ballList[i]))
                    {
                        SelectedBall.Remove(ballList[i]);
                        GameObject newBall = ConvertBallType(ballList[i].gameObject, BallType.Bomb, color);
                        SelectedBall.Add(newBall.GetComponent<BallObjectBase>());
                        convertCount++;
                        continue;
                    }

                    ConvertBallType(ballList[i].gameObject, BallType.Bomb, color);
                    convertCount++;
                }
            }
            else if (cross.Count > 0)
            {
                CrossBallType type = CrossBallType.LittleCross;
                if (CheckHasBigCrossInSelection())
                    type = CrossBallType.BigCross;

                ObjectColor color = cross[0].Color;
                List<BallObjectBase> ballList = GetBallInSpawnByColor(color);
                for (int i =ballList.Count - 1; i >= 0; i--)
                {
                    if (ballList[i] is ColorBall || ballList[i] is BombBall)
                        continue;

                    if (SelectedBall.Contains(ballList[i]))
                    {
                        SelectedBall.Remove(ballList[i]);
                        GameObject newBall = ConvertBallType(ballList[i].gameObject, BallType.Cross, color, (int)type);
                        SelectedBall.Add(newBall.GetComponent<BallObjectBase>());
                        convertCount++;
                        continue;
                    }

                    ConvertBallType(ballList[i].gameObject, BallType.Cross, color, (int)type);
                    convertCount++;
                }
            }

            // One general ball is spawned for each conversion. Example: four red balls converted
            // to bombs leads to four new general balls being spawned.
            if(convertCount > 0)
                BallGameManager.Instance.mBallGameSceneManager.Spawn.SpawnBallsByType(BallType.General, convertCount, null);
        }

        /// <summary>
        /// True as soon as any selected CrossBall reports BigCross; false for an empty chain.
        /// </summary>
        public bool CheckHasBigCrossInSelection()
        {
            for (int i = 0; i < SelectedBall.Count; i++)
            {
                if (SelectedBall[i] is CrossBall &&
                    (SelectedBall[i] as CrossBall).GetCrossBallType() == CrossBallType.BigCross)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Matches entries whose runtime type equals typeBall or derives from it. The `as T` cast
        /// yields null entries if typeBall is not a T, so callers pass typeof(T). Results keep the
        /// chain's order.
        /// </summary>
        public List<T> GetBallInSelectionByType<T>(System.Type typeBall) where T : BallObjectBase
        {
            List<T> typeList = new List<T>();
            for (int i = 0; i < SelectedBall.Count; i++)
            {
                if (SelectedBall[i].GetType() == typeBall ||
                    SelectedBall[i].GetType().IsSubclassOf(typeBall))
                {
                    typeList.Add(SelectedBall[i] as T);
                }
            }

            return typeList;
        }

        /// <summary>
        /// Children without a T component are skipped. The result is limited further to typeBall
        /// and its subclasses, in child order.
        /// </summary>
        public List<T> GetBallInSpawnByType<T>(System.Type typeBall) where T : BallObjectBase
        {
            List<T> typeList = new List<T>();
            GameObject spawn = BallGameManager.Instance.mBallGameSceneManager.Spawn.gameObject;

            int count = spawn.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                T ball = spawn.transform.GetChild(i).GetComponent<T>();
                if (ball != null)
                {
                    if (ball.GetType() == typeBall ||
                    ball.GetType().IsSubclassOf(typeBall))
                    {
                        typeList.Add(ball);
                    }
                }
            }

            return typeList;
        }

        /// <summary>
        /// Keeps spawned objects whose type is neither one of the listed types nor derived from
        /// one. An empty type list returns every spawned object.
        /// </summary>
        public List<BallObjectBase> GetBallInSpawnExceptTypeList(List<System.Type> typeBall)
        {
            List<BallObjectBase> ballList = new List<BallObjectBase>();
            GameObject spawn = BallGameManager.Instance.mBallGameSceneManager.Spawn.gameObject;

            int count = spawn.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                BallObjectBase ball = spawn.transform.GetChild(i).GetComponent<BallObjectBase>();
                if (ball != null)
                {
                    bool isExceptType = true;
                    foreach (var type in typeBall)
                    {
                        if (ball.GetType() == type ||
                    ball.GetType().IsSubclassOf(type))
                        {
                            isExceptType = false;
                            break;
                        }
                    }

                    if (isExceptType)
                        ballList.Add(ball);
                }
            }

            return ballList;
        }

        /// <summary>
        /// Reads Color from each Spawn child's BallObjectBase and keeps exact matches, ColorBall
        /// included.
        /// </summary>
        public List<BallObjectBase> GetBallInSpawnByColor(ObjectColor color)
        {
            List<BallObjectBase> ballList = new List<BallObjectBase>();

            GameObject spawn = BallGameManager.Instance.mBallGameSceneManager.Spawn.gameObject;

            int count = spawn.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                BallObjectBase ball = spawn.transform.GetChild(i).GetComponent<BallObjectBase>();
                if (ball.Color == color)
                    ballList.Add(ball);
            }

            return ballList;
        }

        /// <summary>
        /// Searches IceRoot rather than Spawn, keeping only JellyCube objects of the given colour.
        /// </summary>
        public List<BallObjectBase> GetJellyCubeByColor(ObjectColor color)
        {
            List<BallObjectBase> ballList = new List<BallObjectBase>();

            GameObject iceRoot = BallGameManager.Instance.mBallGameSceneManager.IceRoot;

            int count = iceRoot.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                BallObjectBase ball = iceRoot.transform.GetChild(i).GetComponent<BallObjectBase>();
                if (ball is JellyCube && ball.Color == color)
                    ballList.Add(ball);
            }

            return ballList;
        }

        /// <summary>
        /// 得到最近阻碍变化的寒冰方块 如果无 则返回null
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public List<IceCube> GetNearestIceCubeList(Vector3 pos)
        {
            // Returns every IceCube under IceRoot closer than IceSaveDistance to pos in the XY
            // plane. When none is near, the result is an empty list, not null.
            List<IceCube> ballList = new List<IceCube>();
            GameObject iceRoot = BallGameManager.Instance.mBallGameSceneManager.IceRoot;

            int count = iceRoot.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                BallObjectBase ball = iceRoot.transform.GetChild(i).GetComponent<BallObjectBase>();
                if (ball is IceCube && Vector2.Distance(ball.transform.position, pos) < BallGameDefine.IceSaveDistance)
                {
                    ballList.Add(ball as IceCube);
                }
            }

            return ballList;
        }

        /// <summary>
        /// Same distance rule as the ice-cube search, but over IceBall objects in Spawn. Each match
        /// is logged with both positions.
        /// </summary>
        public List<IceBall> GetNearestIceBallList(Vector3 pos)
        {
            List<IceBall> ballList = new List<IceBall>();

            List<IceBall> iceBalls = GetBallInSpawnByType<IceBall>(typeof(IceBall));

            for (int i = 0; i < iceBalls.Count; i++)
            {
                IceBall ball = iceBalls[i];
                if (Vector2.Distance(ball.transform.position, pos) < BallGameDefine.IceSaveDistance)
                {
                    Game.Log("BallGame NearestIceBall : " + ball.transform.position.ToString() + " -- " + pos.ToString());
                    ballList.Add(ball);
                }
            }

            return ballList;
        }

        [System.Obsolete("废弃,改用 GetNearestIceList")]
        public List<IceCube> GetNeedSaveIceList()
        {
            // Collects IceCube objects within IceSaveDistance of any selected entry. The break
            // adds each cube at most once even when several entries are near it.
            List<IceCube> ballList = new List<IceCube>();
            GameObject iceRoot = BallGameManager.Instance.mBallGameSceneManager.IceRoot;

            int count = iceRoot.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                BallObjectBase ball = iceRoot.transform.GetChild(i).GetComponent<BallObjectBase>();
                if (ball is IceCube)
                {
                    foreach (var selectedBall in SelectedBall)
                    {
                        if (Vector2.Distance(ball.transform.position, selectedBall.transform.position)
                            < BallGameDefine.IceSaveDistance)
                            {
                                ballList.Add(ball as IceCube);
                                break;
                            }
                    }
                }
            }

            return ballList;
        }



        public List<BallObjectBase> GetBlockInSceneByType<T>() where T : BlockBase
        {
            // Gathers IceRoot children carrying a T component, last child first.
            List<BallObjectBase> blockList = new List<BallObjectBase>();
            Transform iceRootTP = BallGameManager.Instance.mBallGameSceneManager.IceRoot.transform;

            for (int i = iceRootTP.childCount - 1; i >= 0; i--)
            {
                T block = iceRootTP.GetChild(i).GetComponent<T>();
                if (block != null)
                {
                    blockList.Add(block);
                }
            }
            return blockList;
        }

        /// <summary>
        /// Only objects of ObjectType.Ball are considered; false for an empty chain.
        /// </summary>
        public bool HasColorBallSelected()
        {
            foreach (BallObjectBase ball in SelectedBall)
            {
                if(ball.GetObjectType() != ObjectType.Ball)
                    continue;

                if (ball is ColorBall)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the colour of the first live non-colour entry, so a selected Block can set it
        /// too. Returns None when the chain is empty or holds only colour balls.
        /// </summary>
        public ObjectColor GetSelectedBallColor()
        {
            foreach (BallObjectBase ball in SelectedBall)
            {
                if (ball == null || ball.gameObject == null || ball is ColorBall)
                    continue;

                return ball.Color;
            }

            return ObjectColor.None;
        }

        /// <summary>
        /// Unlike ConvertBallType, this hands the whole job to the factory and does not copy the
        /// transform here or mark the old ball saved.
        /// </summary>
        public GameObject ConvertBallTypeWithoutDestroy(GameObject ballFrom, BallType toType, ObjectColor toColor, int typeArg = -1)
        {
            return BallGameManager.Instance.mFactory.ConvertBall(ballFrom, toType, toColor, typeArg);
        }

        /// <summary>
        /// Returns null for a null input, for an object without a BallBase, and for target types
        /// outside the switch. If the ball already has the target type, it logs a warning and
        /// returns the input unchanged. typeArg is cast to CrossBallType or IceBallType for those
        /// targets.
        /// </summary>
        public GameObject ConvertBallType(GameObject ballFrom, BallType toType, ObjectColor toColor, int typeArg = -1)
        {
            if (ballFrom == null)
                return null;

            BallObjectBase ballBaseFrom = ballFrom.GetComponent<BallObjectBase>();
            if (ballBaseFrom == null || !(ballBaseFrom is BallBase))
            {
                return null;
            }

            BallBase ballFromType = ballBaseFrom as BallBase;
            if (ballFromType.GetBallType() == toType)
            {
                Game.LogWarning("Type Equal Why Convert : " + toType);
                return ballFrom;
            }

            GameObject ballToObj = null;

            switch (toType)
            {
                case BallType.General:
                    {
                        ballToObj = BallGameManager.Instance.mFactory.CreateGeneralBall(toColor);
                    }
                    break;
                case BallType.Cross:
                    {
                        ballToObj = BallGameManager.Instance.mFactory.CreateCrossBall((CrossBallType)typeArg, toColor);
                    }
                    break;
                case BallType.Bomb:
                    {
                        ballToObj = BallGameManager.Instance.mFactory.CreateBombBall(toColor);
                    }
                    break;
                case BallType.IceBall:
                    {
                        ballToObj = BallGameManager.Instance.mFactory.CreateIceBall((IceBallType)typeArg);
                    }
                    break;
                case BallType.ColorBall:
                    {
                        ballToObj = BallGameManager.Instance.mFactory.CreateColorBall();
                    }
                    break;
                case BallType.Glass:
                    {
                        ballToObj = BallGameManager.Instance.mFactory.CreateGlassBall();
                    }
                    break;
                default:
                    return null;
            }
            // The replacement takes the old ball's parent, local transform and name, so it sits
            // where the old ball was.
            ballToObj.transform.parent = ballFrom.transform.parent;
            ballToObj.transform.localPosition = ballFrom.transform.localPosition;
            ballToObj.transform.localScale = ballFrom.transform.localScale;
            ballToObj.transform.localRotation = ballFrom.transform.localRotation;
            ballToObj.name = ballFrom.name;

            // The old ball then goes through its own save handling with the ColorBall cause.
            ballFromType.IsSaved(SaveCauseFactor.ColorBall);

            return ballToObj;
        }
        #endregion

        #region Cross Save
        /// <summary>
        /// Filled by AddSavedBallByCross and AddBarriersByCross, each holding an object at most
        /// once.
        /// </summary>
        public List<BallObjectBase> NeedSavedBallByCross = new List<BallObjectBase>();
        public List<BarrierBase> NeedCheckBarriersByCross = new List<BarrierBase>();

        /// <summary>
        /// Accepts either the hit object or, failing that, its parent as the ball. Glass balls,
        /// colour balls, fire blocks and entries already listed are ignored.
        /// </summary>
        public void AddSavedBallByCross(GameObject ball)
        {
            if (ball == null)
                return;

            var ballBaseObj = ball.GetComponent<BallObjectBase>();
            if (ballBaseObj == null)
            {
                ballBaseObj = ball.transform.parent.GetComponent<BallObjectBase>();
                if (ballBaseObj == null)
                {
                    return;
                }
            }

            if (ballBaseObj is GlassBall || 
                ballBaseObj is ColorBall || 
                NeedSavedBallByCross.Contains(ballBaseObj) ||
                ballBaseObj is  FireBlock)
                return;

            NeedSavedBallByCross.Add(ballBaseObj);
        }

        /// <summary>
        /// Null or destroyed barriers, duplicates and barriers whose CanBreak is false are not
        /// recorded.
        /// </summary>
        public void AddBarriersByCross(BarrierBase barriers)
        {
            if (barriers == null || barriers.gameObject == null)
                return;

            if (NeedCheckBarriersByCross.Contains(barriers))
                return;

            if (!barriers.CanBreak())
                return;

            NeedCheckBarriersByCross.Add(barriers);
        }
        #endregion

        #region  On Object Saved

        /// <summary>
        /// During auto-save a general ball adds one point directly instead of the usual per-type
        /// notification.
        /// </summary>
        public void OnGeneralBallSaved()
        {
            if (BallGameManager.Instance.isBeAutoSave)
                this.mTypeManager.AddScore(1);
            else
                this.mTypeManager.OnObjectSaved(typeof(GeneralBall));
        }

        public void OnIceCubeSaved()
        {
            this.mTypeManager.OnObjectSaved(typeof(IceCube));
        }

        public void OnJellyCubeSaved()
        {
            this.mTypeManager.OnObjectSaved(typeof(JellyCube));
        }

        public void OnGlassBallSaved()
        {
            this.mTypeManager.OnObjectSaved(typeof(GlassBall));
        }

        public void OnIceBallSaved()
        {
            this.mTypeManager.OnObjectSaved(typeof(IceBall));
        }

        public void OnTimeBallSaved()
        {
            this.mTypeManager.OnObjectSaved(typeof(TimeBall));
        }

        /// <summary>
        /// Both caches are built on first use by GetBallTypeByIndexRange and cleared by Init. An
        /// empty cache is rebuilt on the next call.
        /// </summary>
        public List<int> AllIceBallType; //可以寒冰Ball类型
        public List<int> AllTimeBallType; //可以出现Time Ball的类型
        /// <summary>
        /// Builds the cache for ice balls or time balls and returns count entries starting at
        /// indexBegin; any other type gives an empty list. Example: IceballType "1|2" with the flag
        /// set and DropiceballType "3|3|4" cache [1,2,3,3,4], and indexBegin 2, count 2 returns
        /// [3,3]. An index past the end throws, and a non-numeric cell makes int.Parse throw.
        /// </summary>
        public List<int> GetBallTypeByIndexRange(BallType type,int indexBegin,int count)
        {
            Tab_FubenCity table_city = DataTable.GetFubenCityByID(this.LevelID);

            List<int> resultList = new List<int>();
            List<int> typeList = null;
            if (type == BallType.IceBall)
            {
                if (this.AllIceBallType == null || this.AllIceBallType.Count <= 0)
                {
                    this.AllIceBallType = new List<int>();
                    if(table_city.IshaveIceball > 0)
                    {
                        string[] strTypes = table_city.IceballType.Split('|');
                        for (int s = 0; s < strTypes.Length; s++)
                        {
                            this.AllIceBallType.Add(int.Parse(strTypes[s]));
                        }
                    }

                    // The drop list is always appended, whether or not the level places ice balls
                    // at start.
                    string[] iceTypes = table_city.DropiceballType.Split('|');
                    for (int i = 0; i < iceTypes.Length; i++)
                    {
                        this.AllIceBallType.Add(int.Parse(iceTypes[i]));
                    }
                }

                typeList = AllIceBallType;
            }
            else if (type == BallType.TimeBall)
            {
                if (this.AllTimeBallType == null || this.AllTimeBallType.Count <= 0)
                {
                    this.AllTimeBallType = new List<int>();

                    if (table_city.IshaveBomb > 0)
                    {
                        string[] bombTypes = table_city.BombType.Split('|');
                        for (int i = 0; i < bombTypes.Length; i++)
                            this.AllTimeBallType.Add(int.Parse(bombTypes[i]));
                    }

                    // The bomb types come first when the level has bombs, followed by every
                    // BombDropTimes entry.
                    string[] timeBallTypes = table_city.BombDropTimes.Split('|');
                    for (int i = 0; i < timeBallTypes.Length; i++)
                        this.AllTimeBallType.Add(int.Parse(timeBallTypes[i]));
                }

                typeList = AllTimeBallType;
            }

            if (typeList == null)
                return resultList;

            for (int i = 0; i < count; i++)
            {
                resultList.Add(typeList[indexBegin + i]);
            }

            return resultList;
        }

        /// <summary>
        /// Counts saved fire balls per value of Times, so each move keeps its own tally.
        /// </summary>
        public void OnFireBallSaved()
        {
            if (this.RecordFireBallSaved == null)
                this.RecordFireBallSaved = new Dictionary<int, int>();

            if (RecordFireBallSaved.ContainsKey(this.Times))
                RecordFireBallSaved[this.Times]++;
            else
                RecordFireBallSaved.Add(this.Times, 1);
        }

        private Dictionary<int, int> RecordFireBallSaved = new Dictionary<int, int>();
        /// <summary>
        /// True when at least one fire ball has been saved under the current Times value.
        /// </summary>
        public bool CheckHasFireBallSaved()
        {
            if (RecordFireBallSaved.ContainsKey(this.Times))
                return true;

            return false;
        }

        #endregion

        #region Check Valid Distance

        /// <summary>
        /// Moving a ball to the front makes front-first scans meet it first, such as Contains and
        /// GetSelectedBallColor. It also changes which entry CheckIfBigCross reads at index 0. Does
        /// nothing if the ball is not selected.
        /// </summary>
        public void ReSortSelectedBall(BallObjectBase ball)
        {
            //减少判断时运行时间
            if (SelectedBall.Contains(ball))
            {
                SelectedBall.Remove(ball);
                SelectedBall.Insert(0, ball);
            }
        }

        /// <summary>
        /// 获取距离瞄准点最近的 已选择的 可用Ball
        /// </summary>
        /// <param name="aimPos"></param>
        /// <returns></returns>
        public BallObjectBase GetNearestSelectedBall(Vector3 aimPos)
        {
            // In guide mode returns the last guide ball, so that list must not be empty. Otherwise
            // returns the live selected entry closest to aimPos in 3D. Returns null for an empty
            // chain or when every entry is 10000 units or more away.
            BallObjectBase nearestBall = null;

            if (BallGameManager.Instance.isGuide)
            {
                var guideList = BallGameManager.Instance.mBallGameSceneManager.Spawn.GuideBallList;
                return guideList[guideList.Count - 1];
            }

            float nearDistance = 10000;
            foreach (var ball in this.SelectedBall)
            {
                if (ball != null && ball.gameObject != null)
                {
                    float dis = Vector3.Distance(ball.transform.position, aimPos);
                    if (dis < nearDistance)
                    {
                        nearDistance = dis;
                        nearestBall = ball;
                    }
                }
            }

            return nearestBall;
        }

        #endregion

        #region Time & AutoSave

        //没次数判定是否有特殊Ball，如果有特殊Ball，消除后结算，否则结算
        public void NoTimeCheckSpecialBall()
        {
            // Colour balls and destroyed entries are dropped. If nothing is left, the game ends
            // with NoTimes. Otherwise the remaining bombs and crosses are queued with the NoTime
            // cause and the game continues. The times event fires either way.
            bool hasOtherSpecial = false;

            List<BallObjectBase> specialBalls = GetSpecialBallList();

            for (int i = specialBalls.Count - 1; i >= 0; i--)
            {
                if (specialBalls[i] == null || specialBalls[i].gameObject == null || specialBalls[i] is ColorBall)
                {
                    specialBalls.RemoveAt(i);
                    continue;
                }

                hasOtherSpecial = true;
            }

            if (!hasOtherSpecial)
            {
                BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.NoTimes);
            }
            else
            {
                Game.Log("NoTime But Need AutoSave " + specialBalls.Count + " Special Balls");
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
                
                for (int i = specialBalls.Count - 1; i >= 0; i--)
                {
                    BallGameManager.Instance.BallSaveManager.PushBallToSave(specialBalls[i], SaveCauseFactor.NoTime, true);
                }
            }

            Game.Event.Fire(EventDefine.BallGameTimesUpdated);
        }

        /// <summary>
        /// The table's move allowance plus purchased moves. Example: Time 20 and ExtraTimes 5 give
        /// 25.
        /// </summary>
        public int TotalTimes
        {
            get
            {
                return DataTable.GetFubenCityByID(LevelID).Time + ExtraTimes;
            }
        }

        private int m_Times;
        public int Times
        {
            get { return m_Times; }
            private set { m_Times = value; }
        }

        public int ExtraTimes;

        /// <summary>
        /// If Times is already at or past the limit, it logs an error and pins Times to TotalTimes.
        /// Otherwise it adds one and closes selection on reaching the limit. The update event fires
        /// in both cases.
        /// </summary>
        public void IncreaseTimes()
        {
            if (this.Times >= this.TotalTimes)
            {
                Game.LogError("Why Times >= TotalTimes");
                this.Times = this.TotalTimes;
            }
            else
            {
                this.Times++;
                if (this.Times >= this.TotalTimes)
                    this.canSelection = false;
            }

            Game.Event.Fire(EventDefine.BallGameTimesUpdated);
        }

        /// <summary>
        /// Raising ExtraTimes raises TotalTimes immediately. Selection that the CanSelection getter
        /// already closed is not reopened here.
        /// </summary>
        public void BuyExtraTimes(int times)
        {
            this.ExtraTimes += times;
            BallGameManager.Instance.OnBuyTimes();
            BallGameManager.Instance.mBallWin.TimesUpdate(EventDefine.BallGameTimesUpdated, null);
        }

        /// <summary>
        /// Bomb, cross and colour balls among the Spawn children, in child order.
        /// </summary>
        public List<BallObjectBase> GetSpecialBallList()
        {
            List<BallObjectBase> balls = new List<BallObjectBase>();
            GameObject spawn = BallGameManager.Instance.mBallGameSceneManager.Spawn.gameObject;

            int count = spawn.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject ball = spawn.transform.GetChild(i).gameObject;
                BallObjectBase ballBase = ball.GetComponent<BallObjectBase>();
                if (ballBase != null)
                {
                    if (ballBase is BombBall || ballBase is CrossBall || ballBase is ColorBall)
                        balls.Add(ballBase);
                }
            }

            return balls;
        }

        /// <summary>
        /// Special balls come first: if any exist, all are queued and the method returns without
        /// using a move. Otherwise it targets spawned objects at or below AutoSaveStartY. If there
        /// are none, it uses all balls of a random colour, or respawns when the field is empty. It
        /// then saves that group's most common colour and uses one move.
        /// </summary>
        public void AutoSave()
        {
            List<BallObjectBase> balls = new List<BallObjectBase>();

            GameObject spawn = BallGameManager.Instance.mBallGameSceneManager.Spawn.gameObject;

            //最高优先级的特殊 Ball
            var specialBalls = this.GetSpecialBallList();
            if (specialBalls.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
                foreach (var ball in specialBalls)
                {
                    BallGameManager.Instance.BallSaveManager.PushBallToSave(ball, SaveCauseFactor.AutoSave, true);
                }
                return;
            }

            int count = spawn.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject ball = spawn.transform.GetChild(i).gameObject;
                BallObjectBase ballBase = ball.GetComponent<BallObjectBase>();

                if(ball.transform.localPosition.y <= BallGameDefine.AutoSaveStartY && ballBase != null)
                {
                    balls.Add(ballBase);
                }
            }

            //没有最下放的球 那么就从出现的球中间选择
            if (balls.Count <= 0)
            {
                if (spawn.transform.childCount == 0)
                {
                    BallGameManager.Instance.mBallGameSceneManager.Spawn.ReSpawnBall(ObjectColor.None);
                    return;
                }

                // Random.Range with int bounds excludes the upper bound, so colour values 1 to 5
                // are drawn, repeating until some spawned ball has the drawn colour.
                ObjectColor color = (ObjectColor)UnityEngine.Random.Range(1, 6);
                balls = GetBallInSpawnByColor(color);
                while (balls.Count <= 0)
                {
                    color = (ObjectColor)UnityEngine.Random.Range(1, 6);
                    balls = GetBallInSpawnByColor(color);
                }
            }

            //剔除 最低层的 普通Ball中颜色最多的Ball

            ObjectColor maxColor = GetMaxColorInBallList(balls);
            // None comes back only when the winning colour itself is None. In that case a random
            // member's colour is used instead.
            if (maxColor == ObjectColor.None)
                maxColor = balls[UnityEngine.Random.Range(0, balls.Count)].Color;

            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);

            int count2 = 0;
            for (int i = balls.Count - 1; i >= 0; i--)
            {
                if (balls[i] == null || balls[i].gameObject == null)
                    continue;

                if (balls[i].Color == maxColor)
                {
                    // Ice and glass balls of the chosen colour stay on the field.
                    if (balls[i] is IceBall || balls[i] is GlassBall)
                        continue;

                    BallGameManager.Instance.BallSaveManager.PushBallToSave(balls[i], SaveCauseFactor.AutoSave, true);
                    count2 ++;
                }
            }

            IncreaseTimes();
        }

        /// <summary>
        /// Asks one random FireBall to fire a general ball. If it reports failure, the others are
        /// tried in list order until one succeeds. Does nothing when no FireBall is spawned.
        /// </summary>
        public void FireGeneralBalls()
        {
            List<FireBall> fireBallList = GetBallInSpawnByType<FireBall>(typeof(FireBall));
            if (fireBallList.Count <= 0)
                return;
            
            int key = UnityEngine.Random.Range(0, fireBallList.Count);
            if (fireBallList[key] == null)
                return;
            
            bool isSuccessed = fireBallList[key].FiredGeneralBall();
            if (!isSuccessed)
            {
                //尝试让全部的Ball进行转化
             
                for (int i = 0; i < fireBallList.Count; i++)
                {
                    if (i == key || fireBallList[i] == null)
                        continue;
                    
                    isSuccessed = fireBallList[i].FiredGeneralBall();
                    if (isSuccessed)
                        break;
                }
            }
        }

        /// <summary>
        /// Ties go to the colour that reached the top count first. Example: [red, blue, blue, red]
        /// gives red count 1, then blue count 2; the last red only equals 2 and does not replace
        /// it, so blue wins. An empty list returns None.
        /// </summary>
        public ObjectColor GetMaxColorInBallList(List<BallObjectBase> ballList)
        {
            int count = 0;
            ObjectColor color = ObjectColor.None;

            Dictionary<ObjectColor, int> colorCount = new Dictionary<ObjectColor, int>();
            foreach (var ball in ballList)
            {
                if (!colorCount.ContainsKey(ball.Color))
                {
                    colorCount.Add(ball.Color, 1);
                }
                else
                {
                    colorCount[ball.Color] ++;
                }

                if (count < colorCount[ball.Color])
                {
                    count = colorCount[ball.Color];
                    color = ball.Color;
                }
            }

            return color;
        }
        #endregion

        public int TotalNeedSaveIceBallCount
        {
            // The remaining properties read the level row on every access; the fire, time and
            // glass counts are 0 unless the level's drop flag is positive.
            get { return DataTable.GetFubenCityByID(LevelID).IceballNum; }
        }

        public int InitIceBallCount
        {
            get { return DataTable.GetFubenCityByID(LevelID).IceballBegin; }
        }

        public int InitFireBallCount
        {
            get
            {
                if (DataTable.GetFubenCityByID(LevelID).IshaveDropfireball > 0)
                    return DataTable.GetFubenCityByID(LevelID).FireballNum;
                else
                    return 0;
            }
        }

        public int InitTimeBallCount
        {
            get
            {
                if (DataTable.GetFubenCityByID(LevelID).IshaveDropbomb > 0)
                    return DataTable.GetFubenCityByID(LevelID).BombBegin;
                else
                    return 0;
            }
        }

        public int InitGlassBallCount
        {
            get
            {
                if (DataTable.GetFubenCityByID(LevelID).IshaveDropglassball > 0)
                    return DataTable.GetFubenCityByID(LevelID).GlassballBegin;
                else 
                    return 0;
            }
        }

        public void UseProps()
        {

        }

        public List<BarrierDataMap> GetBarrierMap()
        {
            // "-1" or a cell without '|' means the level has no barriers. Otherwise the cell is an
            // inclusive range of barrier table IDs: "10|12" reads rows 10, 11 and 12.
            string barrierIndexCell = DataTable.GetFubenCityByID(LevelID).Barrier;
            if (barrierIndexCell == "-1" || !barrierIndexCell.Contains("|"))
                return null;

            string[] barrierRange = barrierIndexCell.Split('|');
            if (barrierRange.Length != 2)
                return null;

            int barrierBeginIndex = int.Parse(barrierRange[0]);
            int barrierEndIndex = int.Parse(barrierRange[1]);

            List<BarrierDataMap> retList = new List<BarrierDataMap>();

            for (int i = barrierBeginIndex; i <= barrierEndIndex; i ++)
            {
                Tab_FubenBarrier barrierMap = DataTable.GetFubenBarrierByID(i);
                BarrierIcon iconType = BarrierIcon.None;
                // The icon is the BarrierIcon value whose name equals the row's Resource text;
                // None when no name matches.
                for (int icon = 0; icon < (int)BarrierIcon.End; icon++)
                {
                    if (barrierMap.Resource != ((BarrierIcon)icon).ToString())
                        continue;

                    iconType = (BarrierIcon)icon;
                }

                retList.Add(new BarrierDataMap(float.Parse(barrierMap.PosX), float.Parse(barrierMap.PosY), float.Parse(barrierMap.PosZ),
                    float.Parse(barrierMap.Rotation), iconType));
            }

            return retList;
        }

        public List<BlockDataMap> GetBlockMap()
        {
            // Builds block placements from up to eight table slots. The slot index becomes the
            // BallMapObjType. A slot is used only when its level flag is positive, or for slot 7,
            // when the drop type is gravity walls and the gravity type is not "-1".
            Tab_FubenCity data = DataTable.GetFubenCityByID(this.LevelID);

            List<BlockDataMap> BlockDataMaps = new List<BlockDataMap>();

            // Every slot starts empty, so disabled slots are skipped by the empty-X check below.
            // Slots 3, 4 and 5 never get a type string, so their blocks carry type -1.
            string[] blockType = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            string[] xMap = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
            string[] yMap = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
            string[] colorMap = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

            if (data.IshaveIce > 0)
            {
                xMap[0] = data.IcePosX;
                yMap[0] = data.IcePosY;
                blockType[0] = data.IceTye;
            }
            if (data.IshaveJelly > 0)
            {
                xMap[1] = data.JellyPosX;
                yMap[1] = data.JellyPosY;
                blockType[1] = data.JellyTye;
            }
            if (data.IshaveIceball > 0)
            {
                xMap[2] = data.IceballPosX;
                yMap[2] = data.IceballPosY;
                blockType[2] = data.IceballType;
            }
            if (data.IshaveFirewall > 0)
            {
                xMap[3] = data.FirewallPosX;
                yMap[3] = data.FirewallPosY;
            }
            if (data.IshavePutfireball > 0)
            {
                xMap[4] = data.FireballPosX;
                yMap[4] = data.FireballPosY;
            }
            if(data.IshaveGlassball > 0)
            {
                xMap[5] = data.GlassballPosX;
                yMap[5] = data.GlassballPosY;
            }
            if(data.IshaveBomb > 0)
            {
                xMap[6] = data.BombPosX;
                yMap[6] = data.BombPosY;
                blockType[6] = data.BombType;
                colorMap[6] = data.BombColor;
            }

            if (data.BalldropType == (int)BallGameWallType.GravityWalls && data.GravityBalltype != "-1")
            {
                blockType[7] = data.GravityBalltype;
                xMap[7] = data.GravityPosX;
                yMap[7] = data.GravityPosY;
            }

            for (int blockMap = 0; blockMap < xMap.Length; blockMap++)
            {
                if (string.IsNullOrEmpty(xMap[blockMap]))
                    continue;

                string[] x = xMap[blockMap].Split('|');
                string[] y = yMap[blockMap].Split('|');
                string[] type = null;
                string[] color = null;
                if (!string.IsNullOrEmpty(blockType[blockMap]))
                    type = blockType[blockMap].Split('|');

                if(!string.IsNullOrEmpty(colorMap[blockMap]))
                    color = colorMap[blockMap].Split('|');

                // One mismatched X/Y pair discards the whole map, including slots already
                // collected, and returns null.
                if (x.Length != y.Length)
                {
                    Game.LogError("BlockMap X Pos != Y Pos");
                    return null;
                }

                for (int i = 0; i < x.Length; i++)
                {
                    int typeMap = -1;
                    // Type and colour apply only when their entry count equals the X count,
                    // otherwise -1. Example: IcePosX "1|2|3", IcePosY "4|5|6", IceTye "0|1" gives
                    // three ice blocks of type -1.
                    if (type != null && type.Length == x.Length)
                        typeMap = int.Parse(type[i]);

                    int colorType = -1;
                    if (color != null && color.Length == x.Length)
                        colorType = int.Parse(color[i]);

                    BlockDataMaps.Add(new BlockDataMap(int.Parse(x[i]), int.Parse(y[i]), (BallMapObjType)blockMap, typeMap, colorType));
                }
            }

            return BlockDataMaps;
        }

        /// <summary>
        /// Membership is by object reference in the current chain.
        /// </summary>
        public bool CheckIfSelected(BallObjectBase ball)
        {
            if (SelectedBall.Contains(ball))
                return true;

            return false;
        }

        public bool CheckIfBigCross()
        {
            // Needs exactly four non-null entries. An entry counts when at least two others are
            // within selection range; if all four count, the chain is a big cross. Otherwise the
            // shape test below decides, using the positions in selection order.
            if (SelectedBall.Count != 4)
                return false;

            //check valid distance
            if (SelectedBall[0] == null || 
                SelectedBall[1] == null ||
                SelectedBall[2] == null ||
                SelectedBall[3] == null)
                return false;

            int ballDis = 0;
            for (int i = 0; i < SelectedBall.Count; i++)
            {
                int count = 0;
                for (int j = 0; j < SelectedBall.Count; j++)
                {
                    if(j == i)
                        continue;

                    float checkDistance = 999;

                    if (SelectedBall[j].GetObjectType() == ObjectType.Block ||
                        SelectedBall[i].GetObjectType() == ObjectType.Block)
                    {
                        checkDistance = BallGameDefine.CheckSelectedDistanceBlock;
                    }
                    else
                    {
                        checkDistance = BallGameDefine.CheckSelectedDistanceBall;
                    }

                    if (Vector2.Distance(SelectedBall[j].transform.position, SelectedBall[i].transform.position) < checkDistance)
                    {
                        count++;
                    }
                }

                if (count >= 2)
                    ballDis++;
            }

            // ballDis can reach at most 4, so this passes only when every entry has two near
            // neighbours.
            if (ballDis > 3)
                return true;

            return IsCross(SelectedBall[0].transform.position, SelectedBall[1].transform.position,
                SelectedBall[2].transform.position, SelectedBall[3].transform.position);
        }

        /// <summary>
        /// Forms the six pairwise difference vectors and groups them by length. Unit square
        /// (0,0),(1,0),(1,1),(0,1): lengths 1,√2,1,1,√2,1, so three edges match edge 5 and the two
        /// √2 diagonals meet at 90 degrees, giving true. Four points in a row one apart give false.
        /// </summary>
        private bool IsCross(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4)
        {
            Vector3[] edges = new Vector3[6];
            List<Vector3> group1 = new List<Vector3>();
            List<Vector3> group2 = new List<Vector3>();

            edges[0] = vertex1 - vertex2;
            edges[1] = vertex1 - vertex3;
            edges[2] = vertex1 - vertex4;
            edges[3] = vertex2 - vertex3;
            edges[4] = vertex2 - vertex4;
            edges[5] = vertex3 - vertex4;

            EdgeComparetor(5, edges, group1, group2);

            //大于3个的 选择对角线
            if (group1.Count > 3)
                return true;

            //直线
            if (group1.Count == 3 &&
                Vector3.Angle(group2[0], group2[1]) > 88 &&
                Vector3.Angle(group2[0], group2[1]) < 92)
                return true;
            
            return false;
        }

        //判断对角线长度
        private void EdgeComparetor(int MaxIndex, Vector3[] edges, List<Vector3> group1, List<Vector3> group2)
        {
            // Compares edges 0 to MaxIndex-1 with edges[MaxIndex], putting those within 0.25 in
            // length into group1 and the rest into group2. With three or more matches it stops.
            // Otherwise it clears both groups, seeds group2 with edges[MaxIndex] and retries
            // against the next lower edge. It stops without checking once MaxIndex-1 falls below
            // 3.
            int MaxNext = MaxIndex - 1;
            if (MaxNext < 3)
                return;

            for (int i = MaxNext; i >= 0; i--)
            {
                float dis = Mathf.Abs(edges[MaxIndex].magnitude - edges[i].magnitude);
                if (dis < 0.25f)
                {
                    group1.Add(edges[i]);
                }
                else
                {
                    group2.Add(edges[i]);
                }
            }

            if (group1.Count >= 3)
                return;

            group1.Clear();
            group2.Clear();

            // This loop adds only edges[MaxIndex], so group1 plus group2 always total five edges
            // and group2 holds exactly two when group1 has three.
            for (int i = MaxIndex; i - MaxNext > 0; i--)
            {
                group2.Add(edges[i]);
            }

            EdgeComparetor(MaxNext, edges, group1, group2);
        }

        /// <summary>
        /// Only LevelID is reset; the counters, selection and cached lists keep their values until
        /// the next Init.
        /// </summary>
        public void Destroy()
        {
            LevelID = 0;
        }
    }
}
