using UnityEngine;

namespace MiniGames.FruitCutter
{
    /// <summary>
    /// A fruit thrown up into the board; cutting it scores its points, a bonus fruit shows them as a bonus.
    /// </summary>
    public class Fruit : MonoBehaviour
    {
        public int point = 1;
        public bool isBonus;
    }
}
