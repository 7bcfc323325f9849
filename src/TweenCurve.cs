/*
 * Moves this object along a seven-point spline from its current position to targetPosition with
 * LeanTween. PlayTween rebuilds the path on each call, so the curve starts from wherever the
 * object is at that moment.
 */
using UnityEngine;

public class TweenCurve : MonoBehaviour
{
    public float duration;
    public LTDescr ltDescr;
    private LTSpline cr;

    public Vector3 targetPosition;

    public void InitializeTween()
    {
        Vector3[] path = new Vector3[7];
        float stepX = (targetPosition.x - transform.position.x) / 5;
        float stepY = (targetPosition.y - transform.position.y) / 3;
        // The duration is the absolute x step, which is one fifth of the horizontal gap, or a
        // third of the vertical gap when x does not change; for example, a 10-unit x gap gives 2
        // seconds.
        duration = stepX != 0 ? Mathf.Abs(stepX) : Mathf.Abs(stepY);
        // path[0] sits one x step behind the start, and x then advances one step per point so that
        // path[6] lands on the target x. The y offsets are 0.2, 0, 0.5, 1, 1.8 and 3 steps, so the
        // path ends on the target y.
        path[0] = new Vector3(transform.position.x - stepX, transform.position.y, transform.position.z);
        path[1] = new Vector3(transform.position.x, transform.position.y + stepY * 0.2f, transform.position.z);
        path[2] = new Vector3(transform.position.x + stepX, transform.position.y, transform.position.z);
        path[3] = new Vector3(transform.position.x + stepX * 2, transform.position.y + stepY * 0.5f, transform.position.z);
        path[4] = new Vector3(transform.position.x + stepX * 3, transform.position.y + stepY * 1f, transform.position.z);
        path[5] = new Vector3(transform.position.x + stepX * 4, transform.position.y + stepY * 1.8f, transform.position.z);
        path[6] = new Vector3(transform.position.x + stepX * 5, transform.position.y + stepY * 3f, transform.position.z);
        Debug.Log("TargetPosition-->" + targetPosition + " LastPos-->" + path[6] + " StepX-->" + stepX);
        cr = new LTSpline(path);
    }
    public void PlayTween(float delay = 0)
    {
        InitializeTween();
        if (cr != null)
        {
            Debug.Log("PlayTween");
            ltDescr = LeanTween.moveSpline(gameObject, cr.pts, duration).setOrientToPath(false).setDelay(delay);
        }
    }
}
