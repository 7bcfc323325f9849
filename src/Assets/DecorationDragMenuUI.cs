/*
 * Keeps a small progress bar floating above a dragged decoration in UI space and fills it from 0
 * to 1 over durationSeconds. Start reparents it under the center anchor, positions it and starts
 * the fill coroutine, which StopProgressAnimation can halt.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// This Class is used to manage drag warning progress animation.
/// </summary>
public class DecorationDragMenuUI : MonoBehaviour
{
   public UIProgressBar progressBar;
   public GameObject relatedDecorItem;
   public float durationSeconds = 0.2f;

   private Coroutine animationRoutine;

   public void UpdatePosition()
   {
      Vector3 movingPositionPreview = relatedDecorItem.transform.position;
      movingPositionPreview.y += 0.2f;
      // The point 0.2 world units above the item is mapped from the main camera to the NGUI
      // camera, and z keeps the parent's depth.
      Vector3 pos = Util.ConvertCameraPosToAnother(movingPositionPreview, Camera.main, Util.GetNguiCamera());
      transform.position = new Vector3(pos.x, pos.y, transform.parent.position.z);
   }

   public void StopProgressAnimation()
   {
      if (animationRoutine != null)
      {
         StopCoroutine(animationRoutine);
      }
   }

   private void Start()
   {
      if (progressBar == null)
      {
         progressBar = gameObject.GetComponentInChildren<UIProgressBar>();
      }
      progressBar.value = 0.0f;
      var anchor = Util.FindAnchor(UIAnchor.Side.Center);
      if (anchor != null)
      {
         transform.parent = anchor.transform;
      }
      transform.localScale = Vector3.one;
      name = "DecorationDragMenu";
      UpdatePosition();
      animationRoutine = StartCoroutine(StartAnimation());
   }

   private IEnumerator StartAnimation()
   {
      while(true)
      {
         // Each frame adds deltaTime / durationSeconds; at 0.2 seconds and 60 fps that is about
         // 0.083 per frame, so the bar fills in about 12 frames.
         progressBar.value = Mathf.MoveTowards(progressBar.value, 1.0f , Time.deltaTime * (1 / durationSeconds));
         // MoveTowards stops exactly at 1.0, so this test ends the coroutine once the bar is full.
         if (Mathf.Abs(progressBar.value - 1.0f) <= float.Epsilon)
         {
            yield break;
         }

         yield return null;
      }
   }
}
