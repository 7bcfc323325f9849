/*
 * Shared base for placed farm objects: it links a component to a FarmEntityInstance, builds a
 * fresh Visual Root child to hold the model, places the object from the instance's stored
 * transform and moves its colliders to an unwalkable layer. Awake subscribes to all FarmManager
 * events and OnDestroy cancels the subscription, so an unlock event for the linked instance
 * rebuilds the visuals and transform for the unlocked state. Subclasses supply the model loading
 * and the clickable area, and use the drop and reward effects when collecting. isUnlocked decides
 * which model and transform apply, and it returns false until an instance is linked.
 */
using UnityEngine;
using System.Collections.Generic;
using FluxCore;


public abstract class FarmEntityIngameBase : MonoBehaviour, IFarmSubscriber {
    public FarmEntityInstance LinkedFarmEntityInstance {get; protected set;}
    public GameObject VisualRoot { get; private set; }

    public TransformXml ObjectTransform {
        // Locked and unlocked instances can store different placements, so the transform is read
        // for the current lock state.
        get { return this.LinkedFarmEntityInstance.getTransform(this.InstanceStateType); }
    }

    public FarmEntityInstance.StateType InstanceStateType {
        get { return this.isUnlocked() ? FarmEntityInstance.StateType.Unlocked : FarmEntityInstance.StateType.Locked; }
    }

    public virtual FarmEntityBase LinkedFarmEntityBase {
        get { return this.LinkedFarmEntityInstance.FarmEntityBase; }
    }

    public virtual PlayerFarmEntityInstance LinkedPlayerFarmEntityInstance
    {
        // Looked up from FarmManager on every access rather than stored.
        get { return ManagerBase<FarmManager>.Instance.getPlayerFarmEntityInstance(this.LinkedFarmEntityInstance); }
    }
    public virtual FarmEntityProducer LinkedFarmEntityProducer {
        // Null when the linked base is not a FarmEntityProducer.
        get { return this.LinkedFarmEntityBase as FarmEntityProducer; }
    }

    #region FarmEntityIngameBase States
    /// <summary>
    /// States used for animation choice, which subclasses map their own states onto; animals map
    /// Locked to None.
    /// </summary>
    public enum State : int {
        None = 0,
        Idle = 1,
        Producing = 2,
        Ready = 3
    }

    #endregion

    //********************************************************************
    #region IFarmSubscriber
    public virtual void Subscribe(){
        // Skipped when no FarmManager is active, and such an object then receives no farm events.
        if (ManagerBase<FarmManager>.IsManagerActive()) {
            ManagerBase<FarmManager>.Instance.AddDelegate(this, FarmManager.EventType.ALL);
        }
    }


    public virtual void CancelSubscription(){
        if (ManagerBase<FarmManager>.IsManagerActive()) {
            ManagerBase<FarmManager>.Instance.RemoveDelegate(this, FarmManager.EventType.ALL);
        }
    }


    public virtual void OnFarmEntityInstanceUnlocked(PlayerFarmEntityInstance pfei ) {
        // Compares by reference against the PlayerFarmEntityInstance looked up from FarmManager,
        // so only the matching object reacts. Visuals and transform are rebuilt because the model
        // index and the stored placement both depend on the unlock state.
        if (pfei == this.LinkedPlayerFarmEntityInstance) {
            this.visualCreationSequence();
            this.setClickableArea();
            this.setTransform();
            this.setName();
            this.OnUnlock();
            this.SetUnwalkableCollider();
        }
    }


    public virtual void OnFarmProducerCollected(PlayerFarmEntityInstance pfei ) {
    }


    public virtual void OnFarmProducerFinished(PlayerFarmEntityInstance pfei ) {
    }

    #endregion

    //********************************************************************
    #region MonoBehaviour
    
    void Awake() {
        this.Subscribe();
        this.OnAwake();
    }


    void OnDestroy() {
        this.CancelSubscription();
    }
    #endregion


    //********************************************************************
    #region OnEvents
    protected virtual void OnAwake() {
    }


    protected virtual void OnUnlock() {
    }


    protected virtual void OnInitialize() {
    }
    #endregion


    //********************************************************************
    #region Business logic
    protected virtual void SetUnwalkableCollider() {
        // Includes inactive children. Every collider found, clickable ones too, moves to the
        // FarmUnwalkableObject layer, and the asynchronous model loaders call this again once
        // their model exists.
        Collider [] cols = this.GetComponentsInChildren<Collider>(true);
        foreach (Collider col in cols) {
            col.gameObject.layer = LayerMask.NameToLayer("FarmUnwalkableObject");
        }
    }


    protected virtual void setName() {
        this.gameObject.name = this.LinkedFarmEntityInstance.FarmEntityBase.ItemInfo.Name;
    }


    /// <summary>
    /// Default order: visuals, clickable area, placement, name, unwalkable layer, then the subclass
    /// hook. The sealed subclasses override this to leave out the collider steps, which they run
    /// after their model loads.
    /// </summary>
    public virtual void initialize(FarmEntityInstance farmEntityInstance) {
        LinkedFarmEntityInstance = farmEntityInstance;

        visualCreationSequence();
        setClickableArea();
        setTransform();

        setName();
        SetUnwalkableCollider();
        OnInitialize();
    }


    protected abstract void setClickableArea();
    #endregion

    #region Visual

    private void createVisualRoot() {
        // This only logs; execution continues and the root is still created.
        if (this.LinkedFarmEntityBase == null) {
            SingletonComponent<LogManager>.Instance.logError("Can't set visuals. FarmEntityBase is null");
        }

        // A previous root is destroyed along with its model, so a rebuild replaces the earlier
        // model.
        if(this.VisualRoot != null) {
            Util.SafetyDestroy(this.VisualRoot);
        }

        this.VisualRoot = new GameObject("Visual Root");
        Transform colRootTransform = this.VisualRoot.transform;
        colRootTransform.parent = this.transform;
        colRootTransform.localPosition = Vector3.zero;
        colRootTransform.localEulerAngles = Vector3.zero;
        colRootTransform.localScale = Vector3.one;
    }

    protected abstract void createVisualsUnderRoot();

    protected void visualCreationSequence() {
        // The root is created first because createVisualsUnderRoot parents the model under
        // VisualRoot.
        createVisualRoot();
        createVisualsUnderRoot();
    }

    public virtual void setTransform() {
        if (this.LinkedFarmEntityInstance == null) {
            SingletonComponent<LogManager>.Instance.logError("Can't setTransform. FarmEntityInstance is null");
            return;
        }

        TransformXml transformInfo = this.ObjectTransform;

        this.gameObject.transform.position = transformInfo.position;
        this.gameObject.transform.localScale = transformInfo.scale;
        this.gameObject.transform.eulerAngles = transformInfo.rotation;
    }
    #endregion

    #region Utility
    public bool isUnlocked() {
        if(this.LinkedFarmEntityInstance == null) {
            return false;
        }

        return this.LinkedFarmEntityInstance.isUnlocked();
    }

    public void clearUnderVisualRoot() {
        // The child count is read once, then the first child is destroyed that many times.
        int childrenCount = this.VisualRoot.transform.childCount;

        for (int i = 0; i < childrenCount; i++) {
            Util.SafetyDestroy(this.VisualRoot.transform.GetChild(0).gameObject);
        }
    }

    #endregion

    #region Effects
    protected void ThrowCosmeticDrops(int quantity) {
        // A quantity of 0 or a missing prefab throws nothing. Each drop starts at a random offset
        // (x within ±0.5, y 0.5 to 1, z within ±1) and is pushed up, back and randomly left or
        // right with a force of length 130. Afterwards, every drop is given the same shared list
        // of all the drops.
        GameObject cosmeticDropObject = Resources.Load<GameObject>("Drops/Cosmetic Drop");
        if (cosmeticDropObject == null) {
            return;
        }
        List<CosmeticDropControl> drops = new List<CosmeticDropControl>();
        for (int i = 0; i < quantity; i++) {
            GameObject dropObject = GameObject.Instantiate(cosmeticDropObject);
            drops.Add(dropObject.GetComponent<CosmeticDropControl>());

            ManagerBase<AtlasManager>.Instance.SetSprite(
                dropObject.GetComponent<SpriteRenderer>(),
                this.LinkedFarmEntityProducer.ItemInfo.Thumbnail, Vector2.one / 2, Vector2.one * 256, null);
            dropObject.transform.position = this.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(-1f, 1f));
            Vector3 direction = (Vector3.up * UnityEngine.Random.Range(3f, 4f) + Vector3.back * UnityEngine.Random.Range(1f, 2f) + Vector3.left * UnityEngine.Random.Range(1f, 2f) * (UnityEngine.Random.Range(0f, 1f) > .5f ? 1 : -1)).normalized * 130f;
            dropObject.GetComponent<Rigidbody>().AddForce(direction);
        }

        foreach (CosmeticDropControl drop in drops) {
            drop.linkedDrops = drops;
        }
    }
    protected void ThrowRewards() {
        // Fans the rewards around the vertical axis. With 3 rewards, integer division gives a
        // start angle of -25, then 0 and 25 degrees. With 4 rewards, it gives -50, -25, 0 and 25
        // degrees. Each angle is jittered by up to 5 degrees, and each throw has a speed of 180 to
        // 200.
        Vector3 throwDirection = (Vector3.up * UnityEngine.Random.Range(6f, 8f) + Vector3.back * UnityEngine.Random.Range(2f, 3f)).normalized;

        int count = this.LinkedFarmEntityProducer.CollectProducerActionParameter.Rewards.Count;
        float deltaRot = 25.0f;
        float rotBalance = (count / 2) * deltaRot * -1;
        foreach (var reward in this.LinkedFarmEntityProducer.CollectProducerActionParameter.Rewards) {
            UIDropFactory.ThrowReward(
                reward,
                0,
                0,
                this.transform.position, Quaternion.Euler(0, rotBalance + UnityEngine.Random.Range(-5f, 5f), 0) * (throwDirection * UnityEngine.Random.Range(180f, 200f)), Vector2.one * 200);
            rotBalance += deltaRot;
        }
    }
    #endregion
}
