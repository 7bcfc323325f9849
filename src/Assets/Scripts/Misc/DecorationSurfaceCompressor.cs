/*
 * Three NGUI panels follow the decoration the viewer is focused on. Each subscribes in Start to
 * the static DecorationStandaloneSceneControl.OnNewTargetDecoration event and unsubscribes in
 * OnDestroy. Each also calls its handler once with the current TargetDecoration, so it starts in
 * the right state. A null target plays the panel's TweenPosition in reverse and a non-null one
 * plays it forward. One panel shows the target's name, one shows its current vertex percentage
 * every frame, and one keeps a UISlider with the next ratio and passes it to Optimize.
 */
using Pathfinding;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Stopwatch = System.Diagnostics.Stopwatch;


namespace DecorationCompression
{
	////Used to display the decoration name that the player is inspecting.
	public class DSC_FocusedDecorationNameUI : MonoBehaviour
	{
		[SerializeField]
		private UILabel label;

		void OnDestroy()
		{
			// The event is static, so a destroyed panel that stayed subscribed would still be
			// called.
			DecorationStandaloneSceneControl.OnNewTargetDecoration -= OnNewTargetDecoration;
		}

		void OnNewTargetDecoration(DecorationCompressionControl newDecoration)
		{
			if (newDecoration == null)
			{
				GetComponent<TweenPosition>().PlayReverse();
			}
			else
			{
				GetComponent<TweenPosition>().PlayForward();
				label.text = newDecoration.Decoration.ItemInfo.Name;
			}
		}

		void SetChildrenStatus(bool state)
		{
			foreach (Transform item in transform)
			{
				item.gameObject.SetActive(state);
			}
		}

		void Start()
		{
			DecorationStandaloneSceneControl.OnNewTargetDecoration += OnNewTargetDecoration;

			// An assigned label wins; only an empty field falls back to the first UILabel in
			// children.
			if (label == null)
				label = GetComponentInChildren<UILabel>();

			OnNewTargetDecoration(DecorationStandaloneSceneControl.Self.TargetDecoration);
		}
	}

	////Used to display the compression amount of the current decoration.Must be inside of a [FocusedDecorationUI Component].
	public class DSC_FocusedDecorationCurrentCompressionRatioUI : MonoBehaviour
	{
		[SerializeField]
		private UILabel ratioLabel;

		void OnDestroy()
		{
			DecorationStandaloneSceneControl.OnNewTargetDecoration -= OnNewTargetDecoration;
		}

		void OnNewTargetDecoration(DecorationCompressionControl newDecoration)
		{
			if (newDecoration == null)
			{
				GetComponent<TweenPosition>().PlayReverse();
			}
			else
			{
				GetComponent<TweenPosition>().PlayForward();
			}
		}

		void Start()
		{
			DecorationStandaloneSceneControl.OnNewTargetDecoration += OnNewTargetDecoration;

			OnNewTargetDecoration(DecorationStandaloneSceneControl.Self.TargetDecoration);
		}

		void Update()
		{
			if (DecorationStandaloneSceneControl.Self.TargetDecoration != null)
			{
				// Keeps one decimal by truncating: 0.8347 gives 834.7, floored to 834, then 83.4,
				// shown as "%83.4". The current culture picks the decimal separator.
				ratioLabel.text = "%" + ((Mathf.Floor(DecorationStandaloneSceneControl.Self.TargetDecoration.CurrentVertexPercentage * 1000) / 10f).ToString());
			}
		}
	}

	////Used to set the next compression rate and apply it. Must be inside of a [FocusedDecorationUI Component].
	public class DSC_FocusedDecorationNextCompression : MonoBehaviour
	{
		[SerializeField]
		private UILabel ratioLabel;

		public void ApplyMeshOptimization()
		{
			if (DecorationStandaloneSceneControl.Self.TargetDecoration == null)
				return;

			// A second Optimize call is refused while one is still running.
			if (DecorationStandaloneSceneControl.Self.TargetDecoration.IsOptimizing)
			{
				Debug.LogError("Mesh is being optimized. Can't restart again " + DecorationStandaloneSceneControl.Self.TargetDecoration.name);
				return;
			}

			DecorationStandaloneSceneControl.Self.TargetDecoration.Optimize(GetComponent<UISlider>().value);
		}

		public void SetNextCompressionAmount(float cAmount)
		{
			// Keeps the ratio between 1% and 100%; an input of 0 becomes 0.01.
			cAmount = Mathf.Clamp(cAmount, 0.01f, 1f);
			GetComponent<UISlider>().value = cAmount;
		}

		public void SliderValueChanged()
		{
			ratioLabel.text = "%" + ((Mathf.Floor(GetComponent<UISlider>().value * 1000) / 10f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		void OnDestroy()
		{
			DecorationStandaloneSceneControl.OnNewTargetDecoration -= OnNewTargetDecoration;
		}

		void OnNewTargetDecoration(DecorationCompressionControl newDecoration)
		{
			if (newDecoration == null)
			{
				GetComponent<TweenPosition>().PlayReverse();
			}
			else
			{
				GetComponent<TweenPosition>().PlayForward();
				SetNextCompressionAmount(newDecoration.CurrentVertexPercentage);
			}
		}

		void Start()
		{
			DecorationStandaloneSceneControl.OnNewTargetDecoration += OnNewTargetDecoration;

			OnNewTargetDecoration(DecorationStandaloneSceneControl.Self.TargetDecoration);
		}

		void Update()
		{
			if (DecorationStandaloneSceneControl.Self.TargetDecoration == null)
			{
				return;
			}

			if (Input.GetKey(KeyCode.UpArrow))
			{
				// Moves 0.001 each frame the key is held, so the speed follows the frame rate:
				// 0.06 per second at 60 fps.
				GetComponent<UISlider>().value += 0.001f;
			}
			else if (Input.GetKey(KeyCode.DownArrow))
			{
				GetComponent<UISlider>().value -= 0.001f;
			}

			// Keypad Enter or Space takes the same path as the apply button, including its null
			// and busy checks.
			if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
			{
				ApplyMeshOptimization();
			}
		}
	}
}
