using System;
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;

/// <summary>
/// Walks a character (the player in the town center, an NPC) to a target: asks the Seeker for a path, steers the
/// RVOController along its points (the next point once within moveNextDist of the current one), asks for a new path
/// every repathRate seconds, and tells the caller once it is there.
/// </summary>
public class RVOAgent : MonoBehaviour
{
    private const float ArriveDistance = 0.05f;

    public float repathRate = 1f;

    public float moveNextDist = 1f;

    private Seeker seeker;
    private RVOController rvoController;
    private Vector3 targetPosition;
    private Action onTargetReached;
    private List<Vector3> vectorPath;
    private int waypointIndex;
    private bool isMoving;
    private float lastRepathTime;

    public void MoveToTarget(Vector3 target, Action onReached)
    {
        targetPosition = target;
        onTargetReached = onReached;
        isMoving = true;
        RecalculatePath();
    }

    public void StopAgent()
    {
        isMoving = false;
        vectorPath = null;
        onTargetReached = null;
        if (rvoController != null)
        {
            rvoController.Move(Vector3.zero);
        }
    }

    private void Awake()
    {
        seeker = GetComponent<Seeker>();
        rvoController = GetComponent<RVOController>();
    }

    private void RecalculatePath()
    {
        lastRepathTime = Time.time;
        if (seeker == null)
        {
            seeker = GetComponent<Seeker>();
        }
        if (seeker == null)
        {
            // Without a pathfinder the agent walks straight at its target.
            vectorPath = new List<Vector3> { transform.position, targetPosition };
            waypointIndex = 0;
            return;
        }
        seeker.StartPath(transform.position, targetPosition, OnPathComplete);
    }

    private void OnPathComplete(Path path)
    {
        if (path.error)
        {
            return;
        }
        vectorPath = path.vectorPath;
        waypointIndex = 0;
    }

    private void Update()
    {
        if (!isMoving)
        {
            return;
        }
        if (rvoController == null)
        {
            rvoController = GetComponent<RVOController>();
            if (rvoController == null)
            {
                return;
            }
        }

        if (Time.time - lastRepathTime >= repathRate)
        {
            RecalculatePath();
        }
        if (vectorPath == null || vectorPath.Count == 0)
        {
            rvoController.Move(Vector3.zero);
            return;
        }

        Vector3 position = transform.position;
        while (waypointIndex < vectorPath.Count - 1 && Vector3.Distance(position, vectorPath[waypointIndex]) < moveNextDist)
        {
            waypointIndex++;
        }

        Vector3 toWaypoint = vectorPath[waypointIndex] - position;
        bool isLastWaypoint = waypointIndex == vectorPath.Count - 1;
        if (isLastWaypoint && toWaypoint.magnitude <= ArriveDistance)
        {
            Action reached = onTargetReached;
            StopAgent();
            if (reached != null)
            {
                reached();
            }
            return;
        }

        // Slow down on the last stretch so the agent stops on its target instead of stepping past it.
        float speed = rvoController.maxSpeed;
        if (isLastWaypoint && Time.deltaTime > 0f)
        {
            speed = Mathf.Min(speed, toWaypoint.magnitude / Time.deltaTime);
        }
        rvoController.Move(toWaypoint.normalized * speed);
    }
}
