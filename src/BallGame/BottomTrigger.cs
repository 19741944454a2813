/*
 * Saves a glass ball with the GlassDropDown cause when it touches this collider, both on first
 * contact and on every physics step while the contact lasts; other objects are ignored.
 */
using UnityEngine;

namespace BallGame
{
    public class BottomTrigger : MonoBehaviour
    {
        public void OnCollisionStay(Collision collisionInfo)
        {
            DestroyDropBall(collisionInfo.gameObject);
        }

        public void OnCollisionEnter(Collision collision)
        {
            DestroyDropBall(collision.gameObject);
        }

        void DestroyDropBall(GameObject ball)
        {
            GlassBall glass = ball.GetComponent<GlassBall>();

            if (glass == null)
                return;
            glass.IsSaved(SaveCauseFactor.GlassDropDown);
        }
    }
}
