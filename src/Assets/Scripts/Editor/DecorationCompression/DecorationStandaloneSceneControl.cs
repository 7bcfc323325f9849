/*
 * Drives an editor-only scene that lines decoration models up along the x axis for mesh
 * compression work. Awake loads the saved compression data plus the decoration and material
 * collections. CreateDecoration builds objects whose mesh, material, MeshSimplify and
 * DecorationCompressionControl arrive later through nested coroutines; PutOnDecorLine places them
 * side by side, and SetTarget tracks the selected one while arrow keys step along the line. The
 * current and previous targets are shared state: navigation resumes from the previous target after
 * the selection is cleared. Saving folds the line's controls back into the collection and writes
 * it under CollectionXMLName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DecorationCompression
{
    public class DecorationStandaloneSceneControl : MonoBehaviour
    {
        /// <summary>
        /// Parent for placed objects and origin of the line; PutOnDecorLine refuses to place
        /// anything while it is unassigned.
        /// </summary>
        [SerializeField] private Transform decorationLine;

        public DecorationCompressionControl TargetDecoration { get; private set; }
        /// <summary>
        /// Holds the last non-null target replaced by SetTarget, so arrow navigation can continue
        /// after the current target was cleared, for example by a click on an object without a
        /// compression control.
        /// </summary>
        private DecorationCompressionControl PreviousTargetDecoration { get; set; }
        public DecorationCompressionData.Collection CompressionCollection { get; private set; }
        /// <summary>
        /// Assigned in Awake; the last instance to wake overwrites it.
        /// </summary>
        public static DecorationStandaloneSceneControl Self;

        public const string CollectionXMLName = "DecorationCompressionDataCollection";

        private readonly Dictionary<string, string> decorationModelNameToPath = new Dictionary<string, string>();
        private readonly Dictionary<string, string> decorationMaterialNameToPath = new Dictionary<string, string>();

        private DecorationCollection decorationCollection;
        private MaterialInfoCollection materialCollection;

        /// <summary>
        /// Gap in world units left between the bounds of neighbouring meshes on the line.
        /// </summary>
        private const float decorationSpacingX = 0.2f;
        private Coroutine tweenCameraCoroutine;
        private Vector3 cameraInitialPosition;
        /// <summary>
        /// Placement order on the line; navigation indices and the x position of the next placed
        /// object both come from this list.
        /// </summary>
        private readonly List<GameObject> objectsOnDecorationLine = new List<GameObject>();

        /// <summary>
        /// Raised by every SetTarget call, with null when the selection is cleared; the empty
        /// delegate lets it be invoked with no subscribers.
        /// </summary>
        public static event Action<DecorationCompressionControl> OnNewTargetDecoration = delegate {};

        public bool tweenToDecorationOnTargetChangeEnabled = true;
        public bool inputEnabled = true;

        private void Awake()
        {
            // Captured before any tween runs, so TweenCameraToStartPosition can return to it.
            cameraInitialPosition = Camera.main.transform.position;
            Self = this;
            CompressionCollection = DecorationCompressionData.Collection.Load(CollectionXMLName);
            // Both collections arrive through callbacks, so decorationCollection and
            // materialCollection stay null until loading finishes; CreateDecoration and
            // GetDecorationDetails depend on them.
            AssetBundleManager.Instance.LoadCollectionAsyncFromXml<DecorationCollection>("DecorationItems", collection => decorationCollection = collection, false, XmlSourceType.Local);
            AssetBundleManager.Instance.LoadCollectionAsyncFromXml<MaterialInfoCollection>("Materials", collection => materialCollection = collection);
        }

        public List<DecorationCompressionControl> GetCompressionControlersOnDecorationLine()
        {
            // Entries are null for objects whose DecorationCompressionControl hasn't been added
            // yet, since CreateDecoration attaches it only after the model and material have
            // loaded.
            return objectsOnDecorationLine.Select(go => go.GetComponent<DecorationCompressionControl>()).ToList();
        }

        public void TargetNextDecorationItem()
        {
            if (objectsOnDecorationLine.Count == 0)
            {
                return;
            }

            GameObject currentGameObject = GetCurrentTargetGameObject();
            // Starts at index 0 when nothing was ever targeted; otherwise it steps one past the
            // current or previous target. With three objects and the target at index 2, the result
            // is 3 and the method returns, so the selection stops at the end instead of wrapping.
            int nextIndex = (currentGameObject == null) ? 0 : objectsOnDecorationLine.IndexOf(currentGameObject) + 1;

            if (nextIndex >= objectsOnDecorationLine.Count)
            {
                return;
            }

            SetTarget(objectsOnDecorationLine[nextIndex].GetComponent<DecorationCompressionControl>());
        }

        public void TargetPreviousDecorationItem()
        {
            if (objectsOnDecorationLine.Count == 0)
            {
                return;
            }

            GameObject currentGameObject = GetCurrentTargetGameObject();
            // With no current or previous target this also picks index 0, so Left arrow selects
            // the first object too; from index 0 the result is -1 and nothing changes.
            int nextIndex = (currentGameObject == null) ? 0 : objectsOnDecorationLine.IndexOf(currentGameObject) - 1;

            if (nextIndex < 0)
            {
                return;
            }

            SetTarget(objectsOnDecorationLine[nextIndex].GetComponent<DecorationCompressionControl>());
        }

        private GameObject GetCurrentTargetGameObject()
        {
            GameObject currentGameObject = null;
            if (TargetDecoration != null)
            {
                currentGameObject = TargetDecoration.gameObject;
            }
            else if (PreviousTargetDecoration != null)
            {
                currentGameObject = PreviousTargetDecoration.gameObject;
            }

            return currentGameObject;
        }

        private void Start()
        {
            Debug.LogError("This script is EDITOR ONLY");
        }

        public void ClearDecorationLine()
        {
            // Clearing both fields first keeps SetTarget(null) from reverting the mesh of an
            // object about to be destroyed and from recording it as the previous target, so
            // navigation restarts at index 0.
            TargetDecoration = null;
            PreviousTargetDecoration = null;
            SetTarget(null);
            // Destroy takes effect at the end of the frame, but the list is emptied immediately.
            objectsOnDecorationLine.ForEach(decor => Destroy(decor));
            objectsOnDecorationLine.Clear();
        }

        public List<Decoration> GetDecorationDetails(Predicate<Decoration> decorationPredicate)
        {
            return decorationCollection.DecorationList.FindAll(decorationPredicate);
        }

        public void SaveItemsOnDecorLine()
        {
            SaveItems(objectsOnDecorationLine.Select(decorGO => decorGO.GetComponent<DecorationCompressionControl>()).ToList());
        }

        public void SaveItems(List<DecorationCompressionControl> dccList)
        {
            // The merged collection is written under the same name Awake loaded, so the next
            // session reads these results back.
            CompressionCollection.UpdateCollection(dccList).Save(CollectionXMLName);
        }

        public Coroutine TweenCameraTo(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("Target GameObject", "Provided Gameobject is null");
            }

            return TweenCameraTo(target.transform);
        }

        public Coroutine TweenCameraTo(Transform target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("Target Transform", "Provided Transform is null");
            }

            return TweenCameraTo(target.position);
        }

        public Coroutine TweenCameraTo(Vector3 position)
        {
            // Only one tween runs at a time; a new request stops the one in flight.
            if (tweenCameraCoroutine != null)
            {
                StopCoroutine(tweenCameraCoroutine);
            }

            // Only x is used, so the camera pans sideways along the line and keeps its height and
            // depth.
            return tweenCameraCoroutine = StartCoroutine(TweenCameraToRoutine(position.x));
        }

        public Coroutine TweenCameraToStartPosition()
        {
            if (tweenCameraCoroutine != null)
            {
                StopCoroutine(tweenCameraCoroutine);
            }

            return tweenCameraCoroutine = StartCoroutine(TweenCameraToRoutine(cameraInitialPosition.x));
        }

        IEnumerator TweenCameraToRoutine(float targetX)
        {
            Transform cameraTransform = Camera.main.transform;
            Vector3 targetPosition = cameraTransform.position;
            targetPosition.x = targetX;

            while (true)
            {
                // Each frame the camera covers 15% of the remaining gap, which eases out. From 10
                // units away it takes 33 frames to get within 0.05 (10 × 0.85^33 ≈ 0.047), and the
                // loop ends there without snapping exactly onto the target.
                cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, 0.15f);
                if (Vector3.Distance(targetPosition, cameraTransform.position) <= 0.05f)
                {
                    break;
                }
                yield return null;
            }
        }

        public List<GameObject> PutOnDecorLine(List<GameObject> anObjectList)
        {
            // Each object goes through the single-object overload in list order, so list order
            // becomes left-to-right order on the line.
            anObjectList.ForEach(x => PutOnDecorLine(x));
            return anObjectList;
        }

        /// <summary>
        /// Puts object on the decoration line
        /// Uses MeshRenderer component to calculate, looks at first child on the GameObject to find the MeshRenderer
        /// </summary>
        /// <param name="anObject">Object to put on decoration line, uses MeshRenderer component to calculate, looks at first child to find the MeshRenderer</param>
        /// <returns>The object parameter, modified</returns>
        public GameObject PutOnDecorLine(GameObject anObject)
        {
            if (decorationLine == null)
            {
                Debug.LogError("DecorationLine is not assigned");
                return anObject;
            }

            // Rejecting duplicates keeps each object in the list once, which the IndexOf-based
            // navigation relies on.
            if (objectsOnDecorationLine.Contains(anObject))
            {
                Debug.LogError("Object " + anObject.name + " is already on decoration line");
                return anObject;
            }

            // The first object sits at the line's origin; later ones are measured from the last
            // placed object.
            Vector3 pos = decorationLine.transform.position;

            if (objectsOnDecorationLine.Count > 0)
            {
                GameObject lastObject = objectsOnDecorationLine.Last();
                pos.x = lastObject.transform.position.x;
                // Centres are spaced by both half-widths plus the gap. With the last object at x =
                // 1 and extent 0.5, and a new extent of 0.3, the new x is 1 + 0.5 + 0.3 + 0.2 =
                // 2.0. Both objects need a MeshFilter in their hierarchy, and the extents come
                // from whatever mesh is assigned when this is called.
                pos.x += lastObject.GetComponentInChildren<MeshFilter>().mesh.bounds.extents.x + anObject.GetComponentInChildren<MeshFilter>().mesh.bounds.extents.x + decorationSpacingX;
            }

            // Raises the object by its mesh's half-height above the line's y.
            pos.y += anObject.GetComponentInChildren<MeshFilter>().mesh.bounds.extents.y;

            anObject.transform.parent = decorationLine;
            anObject.transform.position = pos;
            // Turned 180° about y, so every object on the line faces the same way.
            anObject.transform.eulerAngles = new Vector3(0, 180, 0);
            objectsOnDecorationLine.Add(anObject);

            // Searches inactive children too (true), and refreshes the shadow only after the
            // object has its final parent and position.
            Shadow targetShadow = anObject.GetComponentInChildren<Shadow>(true);
            if (targetShadow != null)
            {
                targetShadow.UpdateShadow();
            }

            return anObject;
        }

        /// <summary>
        /// Create decoration based on id
        /// </summary>
        /// <param name="decorationId">decoration id</param>
        /// <returns>Created object</returns>
        public GameObject CreateDecoration(int decorationId)
        {
            return CreateDecoration(decorationCollection.GetDecorationDetailsById(decorationId));
        }

        /// <summary>
        /// Create decoration based on name
        /// </summary>
        /// <param name="decorationName">decoration name</param>
        /// <returns>Created object</returns>
        public GameObject CreateDecoration(string decorationName)
        {
            return CreateDecoration(decorationCollection.GetDecorationDetailsByName(decorationName));
        }

        /// <summary>
        /// Create decoration based on given DecorationData
        /// </summary>
        /// <param name="decorations">Decoration datas</param>
        /// <returns>List of created Decorations</returns>
        public List<GameObject> CreateDecoration(List<Decoration> decorations)
        {
            List<GameObject> createdDecorations = new List<GameObject>();
            decorations.ForEach(aDecorationDetail => createdDecorations.Add(CreateDecoration(aDecorationDetail)));
            return createdDecorations;
        }

        /// <summary>
        /// Create decoration based on given DecorationData Async
        /// </summary>
        /// <param name="decorations">Decoration datas</param>
        /// <param name="passFrameAtSeconds">When the time progress is greater than 0.2 second then it will pass to next frame when creating. The higher the value makes it less smooth but finishes faster</param>
        /// <returns>List of created Decorations</returns>
        public IEnumerator CreateDecorationAsync(List<Decoration> decorations, Func<List<GameObject>, List<GameObject>> callback, Action<float> progress = null, float passFrameAtSeconds = 0.2f)
        {
            float lastTime = Time.realtimeSinceStartup;
            List<GameObject> createdDecorations = new List<GameObject>();
            foreach (Decoration aDecorationDetail in decorations)
            {
                // Creation is time-sliced: once passFrameAtSeconds of real time has passed since
                // the last yield, the loop yields a WaitForFrame(5) and restarts the clock before
                // creating the next item.
                if (Time.realtimeSinceStartup - lastTime >= passFrameAtSeconds)
                {
                    lastTime = Time.realtimeSinceStartup;
                    yield return new WaitForFrame(5);
                }
                createdDecorations.Add(CreateDecoration(aDecorationDetail));
                if (progress != null)
                {
                    // Reports the fraction done after each item; with four decorations that is
                    // 0.25, 0.5, 0.75, then 1.
                    progress((float)createdDecorations.Count / (float)decorations.Count);
                }
            }

            if (callback != null)
            {
                // The callback's return value is ignored, and its objects may still be waiting on
                // their model and material coroutines.
                callback(createdDecorations);
            }
        }

        /// <summary>
        /// Create decoration
        /// </summary>
        /// <param name="decoration">Decoration data</param>
        /// <returns>The created decoration</returns>
        public GameObject CreateDecoration(Decoration decoration)
        {
            // Only the first material name is used. This lookup runs before the object exists, so
            // materialCollection must already be loaded.
            MaterialInfo matInfo = materialCollection.GetMaterialInfo(decoration.ItemInfo.ModelInfo.MaterialNames[0]);
            GameObject decorationObject = new GameObject(decoration.ItemInfo.Name, typeof(MeshFilter), typeof(MeshRenderer));
            // An empty placeholder mesh keeps the MeshFilter usable until the real model arrives.
            decorationObject.GetComponent<MeshFilter>().sharedMesh = new Mesh();
            // the model and the material come as the game's decorations get them; the compression starts on the model
            StartCoroutine(DecorationModelStorage.GetDecorationModel(decoration.ItemInfo.ModelInfo.MeshName, model =>
            {
                // Takes the loaded model's shared mesh and then destroys the model object itself,
                // so only the mesh is kept.
                decorationObject.GetComponent<MeshFilter>().sharedMesh = model.GetComponent<MeshFilter>().sharedMesh;
                Destroy(model);
                StartCoroutine(DecorationModelStorage.GetDecorationMaterial(matInfo.AssetName, material =>
                {
                    // The material is prepared from its MaterialInfo before it is assigned to the
                    // renderer.
                    material.PrepareMaterial(matInfo, true);
                    decorationObject.GetComponent<MeshRenderer>().material = material;
                    // MeshSimplify and DecorationCompressionControl are added only here, at the
                    // end, so code that looks them up on a new decoration finds nothing until both
                    // loads finish.
                    decorationObject.AddComponent<MeshSimplify>();
                    decorationObject.AddComponent<DecorationCompressionControl>().SetDecoration(decoration);
                }));
            }));
            return decorationObject;
        }

        public void SetTarget(DecorationCompressionControl targetDecoration)
        {
            if (TargetDecoration != null)
            {
                // The outgoing target goes back to its simplified mesh, which undoes a Shift-held
                // view of the original; this requires that object to have a MeshSimplify.
                PreviousTargetDecoration = TargetDecoration;
                TargetDecoration.GetComponent<MeshSimplify>().AssignSimplifiedMesh(false);
            }

            // Setting the same target again makes it its own previous target; null clears the
            // selection but keeps PreviousTargetDecoration.
            TargetDecoration = targetDecoration;
            OnNewTargetDecoration(TargetDecoration);
        }

        private void OnClick()
        {
            if (!inputEnabled)
            {
                return;
            }

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // A hit on an object without a DecorationCompressionControl passes null and clears
                // the selection; a miss leaves the selection unchanged.
                SetTarget(hit.collider.gameObject.GetComponent<DecorationCompressionControl>());
            }
        }

        private void Update()
        {
            if (!inputEnabled)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                TargetNextDecorationItem();
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                TargetPreviousDecorationItem();
            }

            if (TargetDecoration != null)
            {
                // Holding Left Shift shows the original mesh for comparison, and releasing it puts
                // the simplified mesh back.
                if (Input.GetKeyDown(KeyCode.LeftShift))
                {
                    TargetDecoration.GetComponent<MeshSimplify>().RestoreOriginalMesh(false, false);
                }
                else if (Input.GetKeyUp(KeyCode.LeftShift))
                {
                    TargetDecoration.GetComponent<MeshSimplify>().AssignSimplifiedMesh(false);
                }
            }
        }
    }
}
