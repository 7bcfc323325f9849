using UnityEngine;

/// <summary>
/// Yielded from a coroutine: resumes it once the given number of frames has gone by.
/// </summary>
public class WaitForFrame : CustomYieldInstruction
{
    private readonly int resumeFrame;

    public WaitForFrame(int frameCount)
    {
        resumeFrame = Time.frameCount + frameCount;
    }

    public override bool keepWaiting
    {
        get { return Time.frameCount < resumeFrame; }
    }
}
