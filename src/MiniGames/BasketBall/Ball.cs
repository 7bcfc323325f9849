using UnityEngine;

namespace MiniGames.BasketBall
{
    /// <summary>
    /// A ball: thrown by a swipe, it notes whether it passed through the rim's zone, and settles through the hoop or
    /// on the ground (each a trigger zone tagged for it).
    /// </summary>
    public class Ball : MonoBehaviour
    {
        private const string HoopTag = "Hoop";
        private const string RimTag = "Rim";
        private const string GroundTag = "Ground";

        public BallState state;
        public bool touchedRim;

        public void Throw(Vector3 velocity)
        {
            state = BallState.InAir;
            touchedRim = false;
            GetComponent<Rigidbody>().velocity = velocity;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (state != BallState.InAir)
            {
                return;
            }
            if (other.CompareTag(HoopTag))
            {
                state = BallState.InHole;
            }
            else if (other.CompareTag(RimTag))
            {
                touchedRim = true;
            }
            else if (other.CompareTag(GroundTag))
            {
                state = BallState.OnGround;
            }
        }
    }
}
