/*
 * Thin static wrappers over Unity's Input touch array, touch count and single-touch lookup.
 */
using UnityEngine;

public static class InputHelper {

  public static Touch[] GetTouches()
  {
    return Input.touches;
  }

  public static int TouchCount {
    get { return Input.touchCount; }
  }

  public static Touch GetTouch(int id)
  {
    return Input.GetTouch(id);
  }
}
