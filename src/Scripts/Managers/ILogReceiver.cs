/// <summary>
/// A logger added to the LogManager with addLogger: it is given every line the game logs.
/// </summary>
public interface ILogReceiver
{
    void receive(LogRecord record);
}
