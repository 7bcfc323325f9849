/*
 * Drives an options panel whose buttons start three batch coroutines over the decorations on the
 * decoration line: loading decorations by name, applying one vertex fraction to all of them, and
 * searching each one for the lowest fraction that still looks like its original. Each coroutine
 * disables every UIButton found at its start, slides the panel out and waits for the tween's
 * duration, then works through DecorationStandaloneSceneControl.Self, re-enabling that same set of
 * buttons when it ends. Per-decoration work is serialized by subscribing to
 * DecorationCompressionControl.OnDecorationOptimizationDone and polling a flag each frame until
 * that decoration reports done. The panel also closes itself when a new target decoration is
 * picked while it is open.
 */
using System.Collections;

namespace DecorationCompression
{
    using UnityEngine;

    public class DSC_OptionsUI : MonoBehaviour
    {
        [SerializeField]
        private UIInput loadDecorationInput = null;

        [SerializeField]
        private UIInput setQualityInput = null;

        public void AutoOptimizerButtonClicked()
        {
            StartCoroutine(AutoOptimizeAllDecorationsInScene());
        }

        public void CloseOptions()
        {
            GetComponent<TweenPosition>().PlayReverse();
            // The BoxCollider's enabled state doubles as the "panel is open" flag read by
            // OnNewTargetDecoration, so it is switched together with the tween.
            GetComponent<BoxCollider>().enabled = false;
        }

        public void LoadDecorationsButtonClicked()
        {
            StartCoroutine(LoadDecorationsRoutine(loadDecorationInput.value));
        }

        public void OpenOptions()
        {
            GetComponent<TweenPosition>().PlayForward();
            GetComponent<BoxCollider>().enabled = true;
            DecorationStandaloneSceneControl.Self.SetTarget(null);

            // Inputs are reset on every open to the name filter "decoration_" and a quality of
            // 100, which means the full vertex count; both label text and value are set so what is
            // shown matches what the buttons read.
            loadDecorationInput.label.text = "decoration_";
            loadDecorationInput.value = "decoration_";

            setQualityInput.label.text = "100";
            setQualityInput.value = "100";
        }

        public void OptionsButtonClicked()
        {
            OpenOptions();
        }

        public void SetDecorationsQualityButtonClicked()
        {
            // The input is read as a percentage: "50" becomes 0.5, "0" is raised to 0.01 and "250"
            // is capped at 1; float.Parse throws on text that is not a number, and then no
            // coroutine starts.
            float fQuality = float.Parse(setQualityInput.value);
            fQuality /= 100;
            fQuality = Mathf.Clamp(fQuality, 0.01f, 1);
            StartCoroutine(SetQualityOfAllDecorationsInScene(fQuality));
        }

        private IEnumerator AutoOptimizeAllDecorationsInScene()
        {
            // Only buttons that exist at this moment are disabled, and this same array is
            // re-enabled at the end.
            UIButton[] allButtons = FindObjectsOfType<UIButton>();
            foreach (var b in allButtons)
            {
                b.enabled = false;
            }

            CloseOptions();
            // Waits for the panel's slide-out before the camera is touched.
            yield return new WaitForSeconds(GetComponent<TweenPosition>().duration);

            var nextCompressionControl = FindObjectOfType<DSC_FocusedDecorationNextCompression>();
            if (nextCompressionControl == null)
            {
                Debug.LogError("No DSC_FocusedDecorationNextCompression found in scene");
                yield break;
            }

            var screenShotCamera = FindObjectOfType<DSC_ScreenShotCamera>();
            if (screenShotCamera == null)
            {
                Debug.LogError("No DSC_ScreenShotCamera found in scene");
                yield break;
            }

            // The scene's own camera tween on target change and its input are switched off, so
            // only this loop moves the camera; it tweens first and then sets the target.
            DecorationStandaloneSceneControl.Self.tweenToDecorationOnTargetChangeEnabled = false;
            DecorationStandaloneSceneControl.Self.inputEnabled = false;

            foreach (var dcc in DecorationStandaloneSceneControl.Self.GetCompressionControlersOnDecorationLine())
            {
                yield return DecorationStandaloneSceneControl.Self.TweenCameraTo(dcc.transform);
                DecorationStandaloneSceneControl.Self.SetTarget(dcc);
                yield return new WaitForFrame(3);
                // The reference image is taken with the original mesh: the stack is cleared, the
                // original mesh is restored and shown for one frame, captured into index 0, and
                // then the simplified mesh is put back.
                screenShotCamera.ClearStack();

                dcc.GetComponent<MeshSimplify>().RestoreOriginalMesh(false, false);
                yield return null;
                screenShotCamera.PushScreenImage();
                dcc.GetComponent<MeshSimplify>().AssignSimplifiedMesh(false);

                // Binary search over the vertex fraction in [0.1, 1] for at most 10 rounds; a
                // fraction of differing pixels above 0.0007 counts as visibly different, e.g. on a
                // 1920×1080 screen more than 1,451 of 2,073,600 pixels.
                float unacceptTreshold = 0.0007f;
                float maxLimit = 1f;
                float minLimit = 0.1f;
                int iterationLeft = 10;

                // Trace: the first round tries 0.55; if that differs too much, min becomes 0.55
                // and the next try is 0.775, otherwise max becomes 0.55 and the next try is 0.325.
                // After 10 rounds the interval is 0.9/1024 wide, about 0.0009, and the decoration
                // keeps the mesh from the last round tried.
                while (iterationLeft-- > 0)
                {
                    bool optimizationFinished = false;

                    // The flag turns true only for the event raised by this decoration; the
                    // listener is subscribed before ApplyMeshOptimization so a completion is not
                    // missed, and removed afterwards so listeners don't pile up across rounds.
                    var finishedDecorationListener =
                        new System.Action<DecorationCompressionControl>(
                            (optimizationDoneDcc) => { optimizationFinished = optimizationDoneDcc == dcc; });

                    DecorationCompressionControl.OnDecorationOptimizationDone += finishedDecorationListener;

                    nextCompressionControl.SetNextCompressionAmount((maxLimit + minLimit) / 2f);
                    nextCompressionControl.ApplyMeshOptimization();

                    while (optimizationFinished == false)
                    {
                        yield return null;
                    }

                    DecorationCompressionControl.OnDecorationOptimizationDone -= finishedDecorationListener;

                    // After a frame the simplified render is pushed to index 0, so the comparison
                    // is the new image [0] against the original at [1]; the pop below removes the
                    // new image and leaves the original as the reference for the next round.
                    yield return null;
                    screenShotCamera.PushScreenImage();
                    var differencePercentage = screenShotCamera.GetDifferentPixelPercentage(
                        screenShotCamera.capturedScreenImagesStack[0], screenShotCamera.capturedScreenImagesStack[1]);

                    // Too different means too few vertices, so the lower bound rises; otherwise
                    // the upper bound falls toward fewer vertices.
                    if (differencePercentage > unacceptTreshold)
                    {
                        minLimit = (maxLimit + minLimit) / 2f;
                    }
                    else
                    {
                        maxLimit = (maxLimit + minLimit) / 2f;
                    }

                    screenShotCamera.PopScreenImage();
                }
            }

            DecorationStandaloneSceneControl.Self.tweenToDecorationOnTargetChangeEnabled = true;
            DecorationStandaloneSceneControl.Self.inputEnabled = true;
            foreach (var b in allButtons)
            {
                b.enabled = true;
            }
        }

        private IEnumerator LoadDecorationsRoutine(string decorationNamePart)
        {
            UIButton[] allButtons = FindObjectsOfType<UIButton>();
            foreach (var b in allButtons)
            {
                b.enabled = false;
            }

            CloseOptions();
            yield return new WaitForSeconds(GetComponent<TweenPosition>().duration);

            // The camera goes back to its start position before the line is cleared.
            yield return DecorationStandaloneSceneControl.Self.TweenCameraToStartPosition();
            //wait for 0.1f for ClearDecorationLine function properly
            yield return new WaitForSeconds(0.1f);
            DecorationStandaloneSceneControl.Self.ClearDecorationLine();
            //wait for 0.1f for CreateDecorationAsync function properly
            yield return new WaitForSeconds(0.1f);

            // The progress UI is optional; every use of it is null-checked, so loading still runs
            // without one.
            var progressUI = FindObjectOfType<DSC_ProgressUI>();
            if (progressUI != null)
            {
                yield return progressUI.OpenProgressUI();
            }

            // Creates the decorations whose ItemInfo.Name contains the typed text, puts the
            // created decorations on the decoration line, and forwards progress values to the
            // slider when a progress UI exists.
            yield return DecorationStandaloneSceneControl.Self.CreateDecorationAsync(
                DecorationStandaloneSceneControl.Self.GetDecorationDetails(
                    aDecorationDetail => aDecorationDetail.ItemInfo.Name.Contains(decorationNamePart)),
                createdDecorations => DecorationStandaloneSceneControl.Self.PutOnDecorLine(createdDecorations),
                progressAmount =>
                {
                    if (progressUI != null)
                    {
                        progressUI.SetSliderValue(progressAmount);
                    }
                }, 0.1f);

            if (progressUI != null)
            {
                yield return progressUI.ProgressDoneEffect();
                yield return progressUI.CloseProgressUI();
            }

            yield return null;
            foreach (var b in allButtons)
            {
                b.enabled = true;
            }
        }

        private void OnDestroy()
        {
            // Removes the static subscription made in Start, so a destroyed panel is not called
            // back.
            DecorationStandaloneSceneControl.OnNewTargetDecoration -= OnNewTargetDecoration;
        }

        private void OnNewTargetDecoration(DecorationCompressionControl newDecoration)
        {
            // Closes only when a real decoration is selected while the panel is open; a null
            // target leaves it open.
            if (newDecoration != null && GetComponent<BoxCollider>().enabled)
            {
                CloseOptions();
            }
        }

        private IEnumerator SetQualityOfAllDecorationsInScene(float toSetQuality)
        {
            UIButton[] allButtons = FindObjectsOfType<UIButton>();
            foreach (var b in allButtons)
            {
                b.enabled = false;
            }

            CloseOptions();
            yield return new WaitForSeconds(GetComponent<TweenPosition>().duration);

            // Every decoration gets the same fraction, and the loop waits for that decoration's
            // done event before moving the camera to the next one.
            bool moveToNextDecoration = false;
            var nextCompressionControl = FindObjectOfType<DSC_FocusedDecorationNextCompression>();
            if (nextCompressionControl == null)
            {
                Debug.LogError("No DSC_FocusedDecorationNextCompression found in scene");
                yield break;
            }


            foreach (var dcc in DecorationStandaloneSceneControl.Self.GetCompressionControlersOnDecorationLine())
            {
                yield return DecorationStandaloneSceneControl.Self.TweenCameraTo(dcc.transform);
                DecorationStandaloneSceneControl.Self.SetTarget(dcc);

                moveToNextDecoration = false;
                var finishedDecorationListener =
                    new System.Action<DecorationCompressionControl>(
                        (optimizationDoneDcc) => { moveToNextDecoration = optimizationDoneDcc == dcc; });

                DecorationCompressionControl.OnDecorationOptimizationDone += finishedDecorationListener;

                nextCompressionControl.SetNextCompressionAmount(toSetQuality);
                nextCompressionControl.ApplyMeshOptimization();

                while (moveToNextDecoration == false)
                {
                    yield return null;
                }

                DecorationCompressionControl.OnDecorationOptimizationDone -= finishedDecorationListener;
            }


            foreach (var b in allButtons)
            {
                b.enabled = true;
            }
        }

        private void Start()
        {
            // Pairs with the removal in OnDestroy.
            DecorationStandaloneSceneControl.OnNewTargetDecoration += OnNewTargetDecoration;
        }
    }
}
