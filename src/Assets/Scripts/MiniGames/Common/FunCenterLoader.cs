/*
 * Fills the child UIGrid with one button per mini game in the list's fixed order, each copied from
 * ButtonTemplate and told its game, then lays the grid out once after all are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunCenterLoader : MonoBehaviour {
    public GameObject ButtonTemplate;
    private readonly List<Minigame> gameList = new List<Minigame> {Minigame.BasketBall, Minigame.FruitCutter, Minigame.PianoTile};

    private void Start() {
        var grid = GetComponentInChildren<UIGrid>();

        foreach (var game in gameList) {
            var button = NGUITools.AddChild(grid.gameObject, ButtonTemplate);
            var fcb    = button.GetComponent<FunCenterButtonUI>();
            fcb.RelatedMinigame = game;
        }
        grid.Reposition();
    }
}
