/// <summary>
/// One step of a tutorial: begun when it comes up, refreshed each frame until complete, then finished.
/// </summary>
public interface ITutorialStep
{
    void Begin();

    void Refresh();

    bool IsComplete();

    void Finish();

    void Reset();
}
