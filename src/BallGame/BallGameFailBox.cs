/*
 * Shows the failure dialog and routes its three buttons to callbacks supplied by the caller. Show
 * activates the box and stores the retry and quit handlers, replacing any earlier ones. Start
 * wires the retry button to RetryClicked and both the quit and close buttons to QuitClicked. Retry
 * runs its handler and then hides the box. Quit runs its handler and disables the quit and close
 * colliders so they can't fire twice, but leaves the box visible.
 */
using UnityEngine;

namespace BallGame
{
    public class BallGameFailBox : MonoBehaviour
    {
        /// <summary>
        /// 代表主动点击“重试""退出”事件（不包括超时点击）
        /// </summary>
        public delegate void RetryEventHandler();
        public delegate void QuitEventHandler();

        private event RetryEventHandler m_RetryHandler;
        private event QuitEventHandler m_QuitHandler;

        public GameObject m_RetryBtn;
        public GameObject m_QuitBtn;
        public GameObject m_CloseBtn;

        // Use this for initialization
        void Start()
        {
            UIEventListener.Get(m_RetryBtn).onClick = RetryClicked;
            UIEventListener.Get(m_QuitBtn).onClick = QuitClicked;
            UIEventListener.Get(m_CloseBtn).onClick = QuitClicked;
        }

        /// <summary>
        /// 打开自身
        /// </summary>
        public void Show( RetryEventHandler retryHandler,  QuitEventHandler quitHandler)
        {
            this.gameObject.SetActive(true);
            m_RetryHandler = retryHandler;
            m_QuitHandler = quitHandler;
        }

        private void RetryClicked(GameObject go)
        {
            if (m_RetryHandler != null)
            {
                m_RetryHandler();
            }
            // Unity's overloaded comparison makes this false if the retry handler destroyed the
            // component, so hiding is skipped in that case.
            if (this != null)
            {
                this.gameObject.SetActive(false);
            }
        }

        private void QuitClicked(GameObject go)
        {
            if (m_QuitHandler != null)
            {
                m_QuitHandler();
            }

            m_QuitBtn.GetComponent<BoxCollider>().enabled = false;
            m_CloseBtn.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
