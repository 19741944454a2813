/*
 * Success dialog with share, quit and continue buttons, plus references to the score, rewards and
 * background effect. Start routes the share and quit buttons to QuitClicked and the continue
 * button to GoOnClicked. Each click handler invokes its stored callback if one is set, then
 * disables the colliders of all three buttons, so only the first click on the dialog takes effect.
 * HideBgEffect deactivates the background effect root.
 */
using UnityEngine;

namespace BallGame
{
    public class BallGameSuccessBox : MonoBehaviour
    {
        public delegate void GoOnEventHandler();

        /// <summary>
        /// 回主界面
        /// </summary>
        public delegate void ReplayEventHandler();

        private event GoOnEventHandler m_GoOnHandler;

        private event ReplayEventHandler m_QuitHandler;

        public GameObject m_ShareBtn;
        public GameObject m_QuitBtn;
        public GameObject m_GoOnBtn;
        public Transform BgEffectRoot; //寻找需要删除的脚步用到
        public Animator m_Animator;
        public UILabel m_Score;
        public GameObject m_RewardItem;
        public GameObject m_MaterialRewardItem;
        public UIGrid m_Grid;

        // Use this for initialization
        private void Start()
        {
            // The share button uses the quit path, so it triggers the quit callback.
            UIEventListener.Get(m_ShareBtn).onClick = QuitClicked;
            UIEventListener.Get(m_QuitBtn).onClick = QuitClicked;
            UIEventListener.Get(m_GoOnBtn).onClick = GoOnClicked;
        }

        /// <summary>
        /// 在第三个图片闪光后隐藏
        /// </summary>
        public void HideBgEffect()
        {
            BgEffectRoot.gameObject.SetActive(false);
        }

        public void Show(GoOnEventHandler goOnHandler,
                         ReplayEventHandler quitHandler,
                         System.Collections.Generic.List<GameReward> rewardList = null)
        {
        }

        private void GoOnClicked(GameObject go)
        {
            if (m_GoOnHandler != null)
            {
                m_GoOnHandler();
            }
            // Every button is locked here, not just the clicked one, so a later tap on another
            // button can't invoke a second callback.
            m_ShareBtn.GetComponent<BoxCollider>().enabled = false;
            m_GoOnBtn.GetComponent<BoxCollider>().enabled = false;
            m_QuitBtn.GetComponent<BoxCollider>().enabled = false;
        }

        private void QuitClicked(GameObject go)
        {
            if (m_QuitHandler != null)
            {
                m_QuitHandler();
            }
            m_ShareBtn.GetComponent<BoxCollider>().enabled = false;
            m_GoOnBtn.GetComponent<BoxCollider>().enabled = false;
            m_QuitBtn.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
