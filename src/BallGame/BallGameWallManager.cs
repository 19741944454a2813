/*
 * Sets up the playfield walls for a level: one of three wall sets is shown, and the multi-spawn or
 * gravity set is then moved to fit the level. Init caches the editor-placed local positions of the
 * adjustable wall pieces once. Each multi-spawn adjustment restores those cached positions before
 * applying offsets, so repeated Init calls do not add up shifts. For multi-spawn levels the
 * FubenCity BallEnter field, read as a start flag and a height, decides which side's pieces move
 * and by how much. GetSpawnPos reads the same flag to return the left or right spawn point.
 */
using System;
using UnityEngine;
using Framework.Data;

namespace BallGame
{
    public class BallGameWallManager : MonoBehaviour
    {
        /// <summary>
        /// Roots of the three wall sets; Init deactivates all of them and activates only the one
        /// matching the requested type.
        /// </summary>
        public GameObject m_NormalWalls = null;
        public GameObject m_MultiSpawnWalls = null;
        public GameObject m_GravityWalls = null;

        #region MultiSpawn Wall Objs
        public Transform m_MultiSpawn_Left = null;
        public Transform m_MultiSpawn_Right = null;
        public Transform m_MultiSpawn_LeftTop = null;
        public Transform m_MultiSpawn_RightTop = null;
        public Transform m_MultiSpawn_SpawnLeft = null;
        public Transform m_MultiSpawn_SpawnRight = null;
        public Transform m_MultiSpawn_TopLeft = null;
        public Transform m_MultiSpawn_TopRight = null;
        public Transform m_MultiSpawn_RightTopGap = null;
        public Transform m_MultiSpawn_LeftTopGap = null;
        #endregion

        #region Gravity Wall Objs
        public Transform m_Gravity_Top = null;
        #endregion

        /// <summary>
        /// Current wall set; GetSpawnPos branches on it, and it becomes NormalWalls when a
        /// multi-spawn level's BallEnter is "-1".
        /// </summary>
        public BallGameWallType m_WallType = BallGameWallType.NormalWalls;

        /// <summary>
        /// Cached original local positions of the adjustable pieces, filled by InitTempData and
        /// used as the base for every reset and offset.
        /// </summary>
        Vector3 LeftPos = Vector3.zero;
        Vector3 RightPos = Vector3.zero;
        Vector3 LeftTopPos = Vector3.zero;
        Vector3 RightTopPos = Vector3.zero;
        Vector3 TopLeftPos = Vector3.zero;
        Vector3 TopRightPos = Vector3.zero;
        Vector3 SpawnLeftPos = Vector3.zero;
        Vector3 SpawnRightPos = Vector3.zero;
        Vector3 GravityTopPos = Vector3.zero;
        Vector3 RightTopGapPos = Vector3.zero;
        Vector3 LeftTopGapPos = Vector3.zero;

        /// <summary>
        /// Order matters here: positions are cached before anything moves, and all sets are hidden
        /// before one is shown.
        /// </summary>
        public void Init(BallGameWallType wallType)
        {
            m_WallType = wallType;
            InitTempData();
            m_NormalWalls.SetActive(false);
            m_GravityWalls.SetActive(false);
            m_MultiSpawnWalls.SetActive(false);
            switch (wallType)
	        {
                case BallGameWallType.MultiSpawnWalls:
                    m_MultiSpawnWalls.SetActive(true);
                    AdjustMultiWall();
                    break;
                case BallGameWallType.GravityWalls:
                    m_GravityWalls.SetActive(true);
                    AdjustGravityWall();
                    break;
                case BallGameWallType.NormalWalls:
                    m_NormalWalls.SetActive(true);
                    break;
                default:
                    break;
	        }
        }

        /// <summary>
        /// Get Spawn Balls Pos
        /// </summary>
        public Vector3 GetSpawnPos()
        {
            // For multi-spawn walls the first BallEnter field picks the spawn point: 1 or less
            // uses the left one and anything higher the right, matching the side AdjustMultiWall
            // moved. Other wall types use the spawner's own local position.
            if (m_WallType == BallGameWallType.MultiSpawnWalls)
            {
                int cityID = BallGameManager.Instance.DataPool.LevelID;
                Tab_FubenCity city = DataTable.GetFubenCityByID(cityID);
                int startFlag = int.Parse((city.BallEnter.Split('|'))[0]);
                if (startFlag <= 1)
                    return m_MultiSpawn_SpawnLeft.localPosition;
                else
                    return m_MultiSpawn_SpawnRight.localPosition;
            }
            return BallGameManager.Instance.mBallGameSceneManager.Spawn.transform.localPosition;
        }

        #region Multi Wall
        private void AdjustMultiWall()
        {
            // The cached layout is restored first, so every offset below is applied from the
            // original positions rather than from an earlier level's layout.
            ResetMultiWall();
            int cityID = BallGameManager.Instance.DataPool.LevelID;
            Tab_FubenCity city = DataTable.GetFubenCityByID(cityID);
            // When BallEnter is exactly "-1", Init is re-entered with NormalWalls, which hides the
            // multi-spawn set, shows the normal walls and updates m_WallType.
            if(city.BallEnter == "-1")
            {
                Init(BallGameWallType.NormalWalls);
                return;
            }
            // BallEnter must hold at least two '|'-separated integers here; fewer entries throw on
            // the index, and non-integers throw in int.Parse.
            string[] splitData = city.BallEnter.Split('|');
            int startFlag = int.Parse(splitData[0]);
            int height = int.Parse(splitData[1]);

            // The start flag picks one of three cases: at or beyond MaxBlockRow the right-side
            // pieces drop, at 1 or less the left-side pieces drop, and in between the right top
            // pieces slide left.
            if (startFlag >= (BallGameDefine.MaxBlockRow))
            {
                // The drop is (MaxBlockColumn - height) steps of MultiWalls_Yoffset: a height 3
                // below MaxBlockColumn lowers each piece by 3 × MultiWalls_Yoffset, and a height
                // equal to it leaves them in place.
                float deletaY = (float)((BallGameDefine.MaxBlockColumn - height)) * BallGameDefine.MultiWalls_Yoffset;
                m_MultiSpawn_SpawnRight.localPosition = new Vector3(
                    SpawnRightPos.x,
                    (SpawnRightPos.y - deletaY),
                    SpawnRightPos.z);
                m_MultiSpawn_Right.localPosition = new Vector3(
                    RightPos.x,
                    (RightPos.y - deletaY),
                    RightPos.z);
                m_MultiSpawn_RightTop.localPosition = new Vector3(
                    RightTopPos.x,
                    (RightTopPos.y - deletaY),
                    RightTopPos.z);
                m_MultiSpawn_TopRight.localPosition = new Vector3(
                    TopRightPos.x,
                    (TopRightPos.y - deletaY),
                    TopRightPos.z);
                m_MultiSpawn_RightTopGap.localPosition = new Vector3(
                    RightTopGapPos.x,
                    (RightTopGapPos.y - deletaY),
                    RightTopGapPos.z);
            }
            else
            {
                if (startFlag <=1)
                {
                    float deletaY = (float)((BallGameDefine.MaxBlockColumn - height)) * BallGameDefine.MultiWalls_Yoffset;
                    m_MultiSpawn_SpawnLeft.localPosition = new Vector3(
                        SpawnLeftPos.x,
                        (SpawnLeftPos.y - deletaY),
                        SpawnLeftPos.z);
                    m_MultiSpawn_Left.localPosition = new Vector3(
                        LeftPos.x,
                        (LeftPos.y - deletaY),
                        LeftPos.z);
                    m_MultiSpawn_LeftTop.localPosition = new Vector3(
                        LeftTopPos.x,
                        (LeftTopPos.y - deletaY),
                        LeftTopPos.z);
                    m_MultiSpawn_TopLeft.localPosition = new Vector3(
                        TopLeftPos.x,
                        (TopLeftPos.y - deletaY),
                        TopLeftPos.z);
                    m_MultiSpawn_LeftTopGap.localPosition = new Vector3(
                        LeftTopGapPos.x,
                        (LeftTopGapPos.y - deletaY),
                        LeftTopGapPos.z);
                }
                else
                {
                    // The slide is (MaxBlockRow - startFlag) steps of MultiWalls_Xoffset: a start
                    // flag 2 below MaxBlockRow moves these four pieces left by 2 ×
                    // MultiWalls_Xoffset, while the right side wall itself stays put.
                    float deletaX = (float)((BallGameDefine.MaxBlockRow - startFlag)) * BallGameDefine.MultiWalls_Xoffset;
                    m_MultiSpawn_RightTop.localPosition = new Vector3(
                        (RightTopPos.x - deletaX),
                        RightTopPos.y,
                        RightTopPos.z);
                    m_MultiSpawn_TopRight.localPosition = new Vector3(
                        (TopRightPos.x - deletaX),
                        TopRightPos.y,
                        TopRightPos.z);
                    m_MultiSpawn_RightTopGap.localPosition = new Vector3(
                        (RightTopGapPos.x - deletaX),
                        RightTopGapPos.y,
                        RightTopGapPos.z);
                    m_MultiSpawn_SpawnRight.localPosition = new Vector3(
                        (SpawnRightPos.x - deletaX),
                        SpawnRightPos.y,
                        SpawnRightPos.z);
                }
            }
        }

        #endregion

        

        #region Gravity Wall
        private void AdjustGravityWall()
        {
            // The top piece's y is set absolutely from ActiveHeight, not offset from its cached y:
            // (ActiveHeight - 620) × 0.01, so 720 gives y = 1.0 and 620 gives 0. Only x and z come
            // from the cached position.
            float deletaY = (float)((BallGameDefine.ActiveHeight-620)*0.01);
            m_Gravity_Top.transform.localPosition = new Vector3(
                GravityTopPos.x, deletaY, GravityTopPos.z);
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Puts every multi-spawn piece back at its cached position; the gravity top is left out
        /// because AdjustGravityWall overwrites its y directly.
        /// </summary>
        private void ResetMultiWall()
        {
            m_MultiSpawn_Left.localPosition = LeftPos;
            m_MultiSpawn_Right.localPosition = RightPos;
            m_MultiSpawn_LeftTop.localPosition = LeftTopPos;
            m_MultiSpawn_RightTop.localPosition = RightTopPos;
            m_MultiSpawn_TopLeft.localPosition = TopLeftPos;
            m_MultiSpawn_TopRight.localPosition = TopRightPos;
            m_MultiSpawn_RightTopGap.localPosition = RightTopGapPos;
            m_MultiSpawn_LeftTopGap.localPosition = LeftTopGapPos;
            m_MultiSpawn_SpawnLeft.localPosition = SpawnLeftPos;
            m_MultiSpawn_SpawnRight.localPosition = SpawnRightPos;
        }

        /// <summary>
        /// The cache is filled only while LeftPos is still Vector3.zero, so it keeps the first
        /// layout seen even after pieces have been moved. It must run before any adjustment, which
        /// Init ensures.
        /// </summary>
        private void InitTempData()
        {
            if (LeftPos != Vector3.zero)
                return;
            LeftPos = m_MultiSpawn_Left.localPosition;
            RightPos = m_MultiSpawn_Right.localPosition;
            LeftTopPos = m_MultiSpawn_LeftTop.localPosition;
            RightTopPos = m_MultiSpawn_RightTop.localPosition;
            TopLeftPos = m_MultiSpawn_TopLeft.localPosition;
            TopRightPos = m_MultiSpawn_TopRight.localPosition;
            RightTopGapPos = m_MultiSpawn_RightTopGap.localPosition;
            LeftTopGapPos = m_MultiSpawn_LeftTopGap.localPosition;
            SpawnLeftPos = m_MultiSpawn_SpawnLeft.localPosition;
            SpawnRightPos = m_MultiSpawn_SpawnRight.localPosition;
            GravityTopPos = m_Gravity_Top.localPosition;
        }
        #endregion
    }
}
