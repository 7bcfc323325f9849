/*
 * Drives one cloud sprite: Awake makes it transparent, Initialize sets lifetime and velocity and
 * starts a 4-second fade to 0.7 alpha, and Update moves it each frame and, once the lifetime is
 * used up, starts a 4-second fade to transparent that destroys the object.
 */
using System.Collections;
using UnityEngine;

public class FarmCloud : MonoBehaviour
{
    private Color fullTransparentColor = new Color(1, 1, 1, 0f);
    private Color fullOpaqueColor = new Color(1, 1, 1, 0.7f);

    private float lifeTimeLeft;
    private Vector3 speedWithDirection;
    private Transform selfTransform;
    /// <summary>
    /// Set when fade-out starts so Update launches it only once while the lifetime stays at or
    /// below zero.
    /// </summary>
    private bool destroyFlag;

    public void Initialize(float lifeTime, Vector3 speed)
    {
        lifeTimeLeft = lifeTime;
        speedWithDirection = speed;
        StartCoroutine(fadeIn());
    }

    IEnumerator fadeIn()
    {
        SpriteRenderer selfSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        float passedSeconds = 0;
        float fullOpaqueInSeconds = 4;

        while (passedSeconds < fullOpaqueInSeconds)
        {
            passedSeconds += Time.deltaTime;
            // t runs from 0 to 1, e.g. after 2 s alpha is 0.35; the assignment after the loop sets
            // the exact end color.
            selfSpriteRenderer.color = Color.Lerp(fullTransparentColor, fullOpaqueColor, passedSeconds / fullOpaqueInSeconds);
            yield return null;
        }
        selfSpriteRenderer.color = fullOpaqueColor;
    }

    IEnumerator fadeOutAndDestroy()
    {
        SpriteRenderer selfSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        float passedSeconds = 0;
        float fullTransparentInSeconds = 4;

        while (passedSeconds < fullTransparentInSeconds)
        {
            passedSeconds += Time.deltaTime;
            selfSpriteRenderer.color = Color.Lerp(fullOpaqueColor, fullTransparentColor, passedSeconds / fullTransparentInSeconds);
            yield return null;
        }
        selfSpriteRenderer.color = fullTransparentColor;
        Util.SafetyDestroy(gameObject);
    }

    void Awake()
    {
        selfTransform = transform;
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);
    }

    void Update()
    {
        lifeTimeLeft -= Time.deltaTime;
        if (lifeTimeLeft <= 0 && !destroyFlag)
        {
            StartCoroutine(fadeOutAndDestroy());
            destroyFlag = true;
        }
        // Translate uses local space, and movement continues through the fade-out.
        selfTransform.Translate((speedWithDirection) * Time.deltaTime);
    }
}
