// Replacement for LeanTween (Russell Savage, Dented Pixel): the static API and its driver. On first use it creates the
// "~LeanTween" object (kept across scene loads) whose Update advances every tween with Time.deltaTime.
// Only what the game calls: moveSpline, moving an object along an LTSpline.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private static LeanTween instance;

    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr descr = new LTDescr(gameObject.transform, time);
        descr.spline = new LTSpline(to);
        return Add(descr);
    }

    private static LTDescr Add(LTDescr descr)
    {
        Init();
        tweens.Add(descr);
        return descr;
    }

    private static void Init()
    {
        if (instance != null)
        {
            return;
        }
        GameObject driver = new GameObject("~LeanTween");
        DontDestroyOnLoad(driver);
        instance = driver.AddComponent<LeanTween>();
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr descr in tweens.ToArray())
        {
            if (descr.trans == null || descr.Advance(dt))
            {
                tweens.Remove(descr);
            }
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            tweens.Clear();
        }
    }
}
