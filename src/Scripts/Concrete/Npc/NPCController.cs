/*
 * Drives a wandering NPC through a PlayMaker state machine and an RVOAgent. NextAction picks the
 * next step. Once the random timeout has passed, the NPC walks to the exit and is destroyed. While
 * locked it returns to idle. Otherwise it picks a random target within a fixed x and z range and
 * signals MoveToTarget. When a move finishes, it turns toward the camera's z and goes idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using FluxCore;

[RequireComponent(typeof(RVOAgent))]
public class NPCController : MonoBehaviour
{
    [SerializeField] bool isLocked = false;
    [SerializeField] bool isTimedOut = false;
    [SerializeField] public int timeout = 60;

    public EvlevoIdCardInfo evlevoIdCardInfo;

    public Vector3 exitPosition;

    Vector3 initialPosition;
    Vector3 targetPosition;

    RVOAgent rvoAgent;

    void Start()
    {
        initialPosition = transform.position;
        rvoAgent = gameObject.GetComponent<RVOAgent>();

        if (rvoAgent == null)
        {
            LogManager.Instance.logError("RvoAgent is null", LogPriority.Critical, "NPCController", "Start");
        }

        gameObject.layer = LayerMask.NameToLayer("TransparentFX");
        // Replaces the serialized timeout with a random whole number of seconds from 30 to 499.
        timeout = UnityEngine.Random.Range(30, 500);
        StartCoroutine(NpcTimedOut());
    }

    IEnumerator NpcTimedOut()
    {
        yield return new WaitForSeconds(timeout);
        // Only sets the flag; the NPC leaves on its next NextAction call.
        isTimedOut = true;
    }

    public void DestroyNPC()
    {
        // Unregisters from the NPCGenerator above it before the object is destroyed.
        gameObject.GetComponentInParent<NPCGenerator>().RemoveNPC(gameObject);
        LogManager.Instance.logAction(1103030, 0);
        Destroy(gameObject);
    }

    public void LockNPC()
    {
        isLocked = true;
        var rvo = gameObject.GetComponent<RVOAgent>();
        if (rvo != null)
        {
            rvo.StopAgent();
        }
    }

    public IEnumerator MoveToTarget()
    {
        rvoAgent.MoveToTarget(targetPosition, MoveActionFinished);
        yield return null;
    }

    public void NextAction()
    {
        if (isTimedOut)
        {
            gameObject.GetPlayMakerFsm().SendEvent("DestroyNPC");
            // DestroyNPC runs as the callback when the exit position is reached.
            rvoAgent.MoveToTarget(exitPosition, DestroyNPC);
        }
        else if (isLocked)
        {
            gameObject.GetPlayMakerFsm().SendEvent("ReturnToIdle");
        }
        else
        {
            float x = UnityEngine.Random.Range(-12f, 12f);
            float z = UnityEngine.Random.Range(-17.5f, -15.5f);
            // The target keeps the starting height; only x and z are random.
            targetPosition = new Vector3(x, initialPosition.y, z);

            gameObject.GetPlayMakerFsm().SendEvent("MoveToTarget");
        }
    }

    public void ReleaseNPC()
    {
        isLocked = false;
        gameObject.GetPlayMakerFsm().SendEvent("ReleaseNPC");
    }

    private void MoveActionFinished()
    {
        StartCoroutine(RotateEvlevoToCamera());
        gameObject.GetPlayMakerFsm().SendEvent("ReturnToIdle");
    }

    public IEnumerator RotateEvlevoToCamera()
    {
        yield return new WaitForSeconds(0.2f);
        // The target shares the NPC's x and y and takes the camera's z, so LookAt turns the NPC
        // along the z axis.
        Vector3 targetPos = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
        Quaternion lastRot = transform.rotation;
        transform.LookAt(targetPos);
        // Keeps the old x and z quaternion components and takes y and w from the LookAt result.
        transform.rotation = new Quaternion(lastRot.x, transform.rotation.y, lastRot.z, transform.rotation.w);
    }
}
