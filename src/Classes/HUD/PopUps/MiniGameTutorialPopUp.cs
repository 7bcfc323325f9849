/*
 * Shows the active mini game's tutorial prefabs, one per UI anchor side that has a matching
 * prefab, and turns off camera blur while they are visible. Start must run first: it reads the
 * popup data, loads the prefabs, shows them and hides the highscore. After a one-second delay, the
 * first click or touch hides the tutorials, restores the saved blur state and destroys the popup.
 * It then either starts the game or shows the highscore and the replay menu, depending on
 * PlayAfterTutorial.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using MiniGames.UI.Effect;
using Evlevo.MiniGames;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class MiniGameTutorialPopUp : PopUpBase
{  
    public class PopUpData : PopUpDataBase
    {
        public bool PlayAfterTutorial;
    }

    private BlurOptimized _blurEffect;
    private bool autoPlay;
    private readonly bool isHiding = false;
    private bool previousBlurState;
    /// <summary>
    /// Grace period in seconds, counted down in Update, so the tap that opened the tutorial cannot
    /// dismiss it at once.
    /// </summary>
    private float deltaWait = 1f;

    private readonly List<IShowHideUI> tutorialObjects = new List<IShowHideUI>();

    protected void Update()
    {
        if (deltaWait > 0f)
        {
            deltaWait -= Time.deltaTime;
            return;
        }

        if (isHiding)
        {
            return;
        }

        // GetMouseButton is true for every frame the button is held; for touch, only the first
        // finger's Began phase counts.
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            HideTutorial();
            LogManager.Instance.logAction(MiniGameLogHelper.GetReasonCode("ENTER_TUTORIAL_ACCEPT"));
        }
    }

    private void HideTutorial()
    {
        Action postHide = () =>
        {
            if (autoPlay)
            {
                MiniGameManager.ActiveGateway.PlayGame();
            }
            else
            {
                MiniGameHighscore.Show();
                MiniGameMenuPopUp.LaunchReplayMenu();
            }
        };
        // The follow-up is attached only to the first tutorial object, so it runs once, when that
        // object finishes hiding.
        if (tutorialObjects.Count > 0)
            tutorialObjects[0].PostHide += postHide;

        foreach (var obj in tutorialObjects)
        {
            obj.Hide();
        }

        // Restores the blur state that ShowTutorial saved before turning blur off.
        if (_blurEffect != null)
        {
            _blurEffect.enabled = previousBlurState;
        }

        DestroyPopup();
        // With no tutorial prefabs loaded, no PostHide event will ever fire, so the follow-up is
        // run directly.
        if (tutorialObjects.Count == 0)
            postHide();
    }

    private void LoadTutorials()
    {
        var anchors = new List<UIAnchor.Side>();
        // Every side of the enum is tried; the prefab path ends in "Tutorial" plus the side name,
        // for example "TutorialCenter" for the Center side.
        foreach (UIAnchor.Side anchor in Enum.GetValues(typeof(UIAnchor.Side)))
        {
            anchors.Add(anchor);
        }

        foreach (var anchor in anchors)
        {
            var tutorialPrefab = Resources.Load("Prefabs/MiniGames/" + MiniGameManager.ActiveGameName + "/Tutorial/" + "Tutorial" + anchor) as GameObject;
            if (tutorialPrefab != null)
            {
                var tutorialInstance = NGUITools.AddChild(Util.FindAnchor(anchor).gameObject, tutorialPrefab);
                var showHide = tutorialInstance.GetComponent<IShowHideUI>();
                // Each instance destroys its own GameObject once its hide finishes.
                showHide.PostHide += () => Destroy(tutorialInstance);
                tutorialObjects.Add(showHide);
            }
        }
    }

    private void ShowTutorial()
    {
        foreach (var obj in tutorialObjects)
        {
            obj.Show();
        }

        if (_blurEffect != null)
        {
            // Saves the current blur state so HideTutorial can put it back rather than forcing it
            // on.
            previousBlurState = _blurEffect.enabled;
            _blurEffect.enabled = false;
        }
    }

    protected void Start()
    {
        Init();
        var data = popUpData as PopUpData;
        // Without data, nothing is loaded; a later tap then finds an empty list and goes straight
        // to the highscore and replay path.
        if (data == null)
        {
            LogManager.Instance.logError("[MiniGameTutorialPopUp] PopUpData must be defined");
            return;
        }

        _blurEffect = Camera.main.gameObject.GetComponent<BlurOptimized>();
        autoPlay = data.PlayAfterTutorial;
        LoadTutorials();
        ShowTutorial();
        // Hidden while the tutorial is up; the non-autoplay path shows it again.
        MiniGameHighscore.Hide();
    }
}
