/// <summary>
/// A manager that becomes ready once it has loaded what it needs, and saves its state.
/// </summary>
public interface IManager
{
    bool IsReady();

    void Save();
}
