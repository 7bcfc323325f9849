// Stand-in for the A* Pathfinding Project's local avoidance (Pathfinding.RVO: RVOController, RVOLayer): there is no
// simulation of other agents; Move sets the velocity wanted and the controller moves its transform that way each frame,
// no faster than maxSpeed, turning toward where it goes when enableRotation is set.
using System;
using UnityEngine;

namespace Pathfinding.RVO
{
    [Flags]
    public enum RVOLayer
    {
        DefaultAgent = 1 << 0,
        DefaultObstacle = 1 << 1,
        Layer2 = 1 << 2,
        Layer3 = 1 << 3,
        Layer4 = 1 << 4,
        Layer5 = 1 << 5,
        Layer6 = 1 << 6,
        Layer7 = 1 << 7,
        Layer8 = 1 << 8,
        Layer9 = 1 << 9,
        Layer10 = 1 << 10,
        Layer11 = 1 << 11,
        Layer12 = 1 << 12,
        Layer13 = 1 << 13,
        Layer14 = 1 << 14,
        Layer15 = 1 << 15,
        Layer16 = 1 << 16,
        Layer17 = 1 << 17,
        Layer18 = 1 << 18,
        Layer19 = 1 << 19,
        Layer20 = 1 << 20,
        Layer21 = 1 << 21,
        Layer22 = 1 << 22,
        Layer23 = 1 << 23,
        Layer24 = 1 << 24,
        Layer25 = 1 << 25,
        Layer26 = 1 << 26,
        Layer27 = 1 << 27,
        Layer28 = 1 << 28,
        Layer29 = 1 << 29,
        Layer30 = 1 << 30
    }

    public class RVOController : MonoBehaviour
    {
        /// <summary>
        /// Radius, height, center, the neighbour and time-horizon settings, mask, layer and
        /// collidesWith are kept but never read in this stub, while the real RVOController uses
        /// them to steer around other agents and obstacles.
        /// </summary>
        public float radius = 0.5f;

        public float maxSpeed = 2f;

        public float height = 1f;

        public bool locked;

        public bool lockWhenNotMoving = true;

        public float agentTimeHorizon = 2f;

        public float neighbourDist = 10f;

        public int maxNeighbours = 10;

        public LayerMask mask = -1;

        public RVOLayer layer = RVOLayer.DefaultAgent;

        public RVOLayer collidesWith = (RVOLayer)(-1);

        public Vector3 center;

        public bool enableRotation = true;

        public float rotationSpeed = 30f;

        private Vector3 desiredVelocity;

        private Vector3 currentVelocity;

        public Vector3 velocity
        {
            get { return currentVelocity; }
        }

        public void Move(Vector3 vel)
        {
            desiredVelocity = vel;
        }

        private void OnDisable()
        {
            currentVelocity = Vector3.zero;
        }

        private void Update()
        {
            bool isLocked = locked || (lockWhenNotMoving && desiredVelocity == Vector3.zero);
            currentVelocity = isLocked ? Vector3.zero : Vector3.ClampMagnitude(desiredVelocity, maxSpeed);
            if (currentVelocity == Vector3.zero)
            {
                return;
            }

            transform.position += currentVelocity * Time.deltaTime;

            Vector3 heading = new Vector3(currentVelocity.x, 0f, currentVelocity.z);
            if (enableRotation && heading != Vector3.zero)
            {
                Quaternion target = Quaternion.LookRotation(heading);
                transform.rotation = Quaternion.Slerp(transform.rotation, target, Mathf.Clamp01(rotationSpeed * Time.deltaTime));
            }
        }
    }
}
