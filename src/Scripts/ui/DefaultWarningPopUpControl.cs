/*
 * Creates a warning pop-up under the UI root and configures it through chainable setters that
 * return the same instance. Create fills in default English title, message and button texts, and
 * callers can overwrite any of them. Button actions accumulate, so quitting and self-destruction
 * can both be attached. LocalizePopUp adds a LocalizedLabelUI to each label only when it lacks
 * one, so repeated calls add nothing more.
 */
using System;
using UnityEngine;

public class DefaultWarningPopUpControl : MonoBehaviour
{
    public UIButton button;

    public UILabel buttonLabel;

    public UILabel informationLabel;

    public UILabel titleLabel;

    /// <summary>
    /// Returns null when the prefab has no DefaultWarningPopUpControl component. Otherwise it
    /// returns the pop-up with default texts already set.
    /// </summary>
    public static DefaultWarningPopUpControl Create(string prefabPath = "Prefabs/PopUps/Core/DefaultWarningPopUp")
    {
        GameObject gObject = Extensions.AddChild(Util.FindRoot(true).gameObject, prefabPath);
        gObject.transform.localPosition = Vector3.zero;

        DefaultWarningPopUpControl pop = gObject.GetComponent<DefaultWarningPopUpControl>();
        if (pop == null)
            return null;
        pop.SetTitle("Something Went Wrong").SetInformation("There seems to be a problem. Please restart.").SetButtonLabel("Restart");
        return pop;
    }

    public DefaultWarningPopUpControl AddOnButtonClickAction(Action onButtonClick)
    {
        // Each call appends another delegate, so every registered action runs on a click.
        button.onClick.Add(new EventDelegate(() => onButtonClick()));
        return this;
    }


    public DefaultWarningPopUpControl CloseAppOnButtonClick()
    {
        AddOnButtonClickAction(() => Application.Quit());
        return this;
    }

    public DefaultWarningPopUpControl DestroySelfOnButtonClick()
    {
        AddOnButtonClickAction(() => GameObject.Destroy(gameObject));
        return this;
    }

    public void LocalizePopUp()
    {
        titleLabel.gameObject.AddMissingComponent<LocalizedLabelUI>();
        informationLabel.gameObject.AddMissingComponent<LocalizedLabelUI>();
        buttonLabel.gameObject.AddMissingComponent<LocalizedLabelUI>();
    }

    public DefaultWarningPopUpControl SetButtonLabel(string buttonText)
    {
        buttonLabel.text = buttonText;
        return this;
    }

    public DefaultWarningPopUpControl SetInformation(string informationText)
    {
        informationLabel.text = informationText;
        return this;
    }

    public DefaultWarningPopUpControl SetTitle(string titleText)
    {
        titleLabel.text = titleText;
        return this;
    }
}
