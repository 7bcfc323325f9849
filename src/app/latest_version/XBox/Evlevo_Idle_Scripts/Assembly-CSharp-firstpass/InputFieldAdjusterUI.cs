/*
 * Button helper that steps an integer in an NGUI input by amount, clamped to the range min to max,
 * once per tap or repeatedly while the button is held.
 */
using System.Collections;
using UnityEngine;

public class InputFieldAdjusterUI : MonoBehaviour {
    public int amount = 1;
    public int max = 512;
    public int min = 1;

    public UIInput targetInputUI;

    private Coroutine adjusterCoroutine;
    private bool isPressed;

    #region Buttons event

    public void AffectInputUI() {
        var inputValue = GetInputText();
        SetInputText(Mathf.Clamp(inputValue + amount, min, max));
    }

    /// <summary>
    /// isPressed stops a second press from starting another repeat coroutine before Released is
    /// called.
    /// </summary>
    public void Pressed() {
        if (isPressed == false) {
            isPressed = true;
            if (adjusterCoroutine != null) {
                StopCoroutine(adjusterCoroutine);
            }
            adjusterCoroutine = StartCoroutine(AutoIncrease());
        }
    }

    public void Released() {
        if (adjusterCoroutine != null) {
            StopCoroutine(adjusterCoroutine);
        }

        isPressed = false;
    }
    #endregion Buttons event

    IEnumerator AutoIncrease() {
        var counter = 0;
        // Waits half a second before repeating, then the delay drops every ten steps through
        // integer division. Steps 1 to 9 wait 0.05 s, steps 10 to 19 wait 0.025 s, and steps 20 to
        // 29 wait about 0.017 s.
        yield return new WaitForSeconds(0.5f);

        while (true) {
            AffectInputUI();
            ++counter;
            yield return new WaitForSeconds(0.05f / (counter / 10 + 1));
        }
    }

    int GetInputText() {
        var val = 0;

        if (targetInputUI != null) {
            // The field must hold an integer, because int.Parse throws on anything else. A missing
            // target reads as 0.
            val = int.Parse(targetInputUI.value); 
        }

        return val;
    }

    void SetInputText(int value) {
        if (targetInputUI != null) {
            targetInputUI.value = value.ToString();
        }
    }
}
