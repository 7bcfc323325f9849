/*
 * Tracks a decoration's wear as a counter running from maxDurability down to zero and shows that
 * state on the object. DecreaseDurability and RepairItem change the counter and call
 * CheckDecorationImage. CheckDecorationImage picks the broken or normal look and adds or removes a
 * bolt marker with its looping particle. Both methods then store the new value through
 * HouseManager and log the action. Start waits for the DecorationItemController to be ready,
 * copies its ids, loads the two shaders and draws the starting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using com.calnero.tracer;
using com.calnero.sounds;

public class DecorationDurability : MonoBehaviour 
{
    /// <summary>
    /// Bolt markers made by CreateBoltUI; an empty list means no bolt is shown.
    /// </summary>
    private readonly List<GameObject> boltList = new List<GameObject>();
    public int currentDurability;
    public int maxDurability;
    private Shader brokenShader;
    private int decorationId;
    private string generatedId;
    private Shader normalShader;

    public void CheckDecorationImage(MaterialInfo matInfo = null) 
    {
        if (IsBroken())
        {
            // The broken look is the saturation shader with _Saturation at 0.2; the Count check
            // keeps repeated calls from stacking extra bolts.
            gameObject.GetComponent<Renderer>().material.shader = brokenShader;
            gameObject.GetComponent<Renderer>().material.SetFloat("_Saturation", 0.2f);

            if (boltList.Count == 0)
                CreateBoltUI();
        }
        else
        {
            // Without matInfo the plain shader is restored; with it, the material is rebuilt
            // through PrepareMaterial.
            if (matInfo == null)
                gameObject.GetComponent<Renderer>().material.shader = normalShader;
            else
                gameObject.GetComponent<Renderer>().material.PrepareMaterial(matInfo);

            foreach (var bolt in boltList)
                Destroy(bolt);
            boltList.Clear();

            //Broken cleanning
            var idleBroken = transform.FindChild("idleBroken");
            // Also removes an idleBroken particle object that sits directly under this transform.
            if (idleBroken != null) Destroy(idleBroken.gameObject);
        }
    }

    public void DecreaseDurability()
    {
        // The guard keeps the counter at zero or above; at zero the call does nothing, not even
        // saving or logging.
        if (currentDurability > 0) {
            currentDurability--;
            CheckDecorationImage();

            // True only on the call that takes the counter from 1 to 0, so the break effect and
            // sound play once per breakage.
            if (IsBroken())
            {
                var brokenEffect = Resources.Load<GameObject>("Prefabs/Particles/BrokenItemEffect");
                if (brokenEffect != null)
                {
                    var broken = Instantiate(brokenEffect) as GameObject;
                    broken.transform.parent = transform;
                    broken.transform.localPosition = new Vector3(0, 0, 0.3f);
                }
                SoundManager.Instance.PlaySound("sfx_decorationitem_broken");
            }
            
            HouseManager.Instance.UpdateDecorationDurability(generatedId, currentDurability);
            LogManager.Instance.logAction(2104310, decorationId);
        }
    }

    public bool IsBroken()
    {
        return currentDurability == 0;
    }

    public void RepairItem()
    {
        // Repair refills to maxDurability whatever the current value, then reports the item name
        // to the active repair task.
        currentDurability = maxDurability;
        CheckDecorationImage();

        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.REPAIR_DECORATIVE_ITEM, new string[] {
            "DecorativeItem", 
            GetComponent<DecorationItemController>().decorationDetails.ItemInfo.Name
        });

        SoundManager.Instance.PlaySound("sfx_decorationitem_fix");
        HouseManager.Instance.UpdateDecorationDurability(generatedId, currentDurability);

        LogManager.Instance.logAction(2104320, decorationId);
    }

    public void SetDurabilityDetails(int max)
    {
        // Sets both values, so an item given its details starts unbroken.
        maxDurability = max;
        currentDurability = max;
    }

    private void CreateBoltUI()
    { // create bolt  
        var boltPrefab = Resources.Load<GameObject>("Prefabs/Bolt");
        if (boltPrefab == null)
            return;
        var bolt = Instantiate(boltPrefab) as GameObject;
        bolt.transform.parent = gameObject.transform;

        var b = gameObject.GetComponent<BoxCollider>();
        // The bolt sits 20% of the collider's height up and half its depth along z.
        bolt.transform.localPosition = new Vector3 (0,b.bounds.size.y*0.2f,b.bounds.size.z*0.5f);
        boltList.Add(bolt);

        var idleBroken = transform.FindChild("idleBroken");
        if (idleBroken != null) Destroy(idleBroken.gameObject);

        var idle = Instantiate(Resources.Load<GameObject>("Prefabs/Particles/BrokenDecorationIdle")) as GameObject;
        idle.name = "idleBroken";
        var ps = idle.GetComponent<ParticleSystem >();
        // The particle starts at a random point in its cycle, and initialDelay is the time left in
        // that cycle; with duration 2 and randomStart 0.5 it is 1.5. It becomes the timer's
        // startDelay, with the cycle length as its frequency.
        float randomStart = Random.Range(0f, ps.duration);
        float duration = ps.duration;
        float initialDelay = duration-randomStart;
        idle.GetComponent<ParticleSystem >().time = randomStart;

        if (boltList.Count > 0)
        { 
            // The particle is parented to the bolt, so destroying the bolt in CheckDecorationImage
            // removes it too.
            idle.transform.parent = boltList[0].transform;
            idle.transform.localPosition = new Vector3(0, 0, 0f);

            var taskTimer = boltList[0].AddComponent<TaskWithFrequency>();
            taskTimer.startDelay = initialDelay;
            taskTimer.frequency = duration;
            var targetBolt = boltList[0];
            taskTimer.toDo = () => {
                iTween.PunchScale(targetBolt, Vector3.one / 5f, 1f);
            };
        }
        else 
        { 
            idle.transform.parent = transform;
            idle.transform.localPosition = new Vector3(0, 0, 0.3f);
        }
    }

    private IEnumerator Start()
    {
        var dic = GetComponent<DecorationItemController>();
        // The ids and shaders are only filled in once the controller reports ready.
        yield return new WaitUntil(() => dic.isReady);

        generatedId = dic.generatedId;
        decorationId = dic.decorationId;

        // The null checks load each shader once and keep any shader already set.
        if (brokenShader == null)
            brokenShader = MaterialUtil.GetMaterialShader(ShaderType.Saturation);
        if (normalShader == null)
            normalShader = MaterialUtil.GetMaterialShader(ShaderType.Unlit);

        CheckDecorationImage();
    }
}
