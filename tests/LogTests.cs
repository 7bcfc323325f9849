/*
 * Follows the log manager from a logging call to its receivers. Reason codes become names through
 * tables set beforehand. Each record goes to every added ILogReceiver and to the Unity console.
 * Timers measure simulated time, and the converter turns action and diff records into analytics
 * events.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using Xunit;

public class LogTests
{
    private class RecordingLogger : ILogReceiver
    {
        public readonly List<LogRecord> records = new List<LogRecord>();

        public void receive(LogRecord record)
        {
            records.Add(record);
        }
    }

    /// <summary>
    /// Collects every Unity log line as "type: text" for this test instance, filled by the handler
    /// added in the constructor.
    /// </summary>
    private readonly List<string> console = new List<string>();

    public LogTests()
    {
        EngineLoop.Reset();
        Application.logMessageReceived += (condition, stackTrace, type) => console.Add(type + ": " + condition);
    }

    [Fact]
    public void ActionsAreNamedByTheReasonCodeTablesSetAtStartAndGoToConsoleAndLoggers()
    {
        // The names asserted below come from these two tables, so they are set before anything is
        // logged; the sessionTime entry on the second record is expected once this extra handler
        // is set.
        LogManager.SetFluxLogReasonCodes(LogCommonCodes.FluxReasonCodes);
        LogManagerExtensions.SetGosLogReasonCodes(LogCommonCodes.GosReasonCodes);
        LogManager.setExtraHandler(new LogExtraHandler());
        RecordingLogger logger = new RecordingLogger();
        LogManager.Instance.addLogger(logger);

        LogManager.Instance.logAction(90060, 0, null, null, 0, "", LogPriority.NORMAL);
        SingletonComponent<LogManager>.Instance.logAction(1106011);
        SingletonComponent<LogManager>.Instance.logDiff(2304120, 22, 1, 4, 7, 301, new Dictionary<string, object> { { "diffSubType", 301 } });

        Assert.Equal(3, logger.records.Count);
        Assert.Equal("InitializeManager.MultipleSessionError", logger.records[0].reasonName);
        Assert.Equal("WheelOfFortuneController.UseSpin", logger.records[1].reasonName);
        Assert.Equal(LogRecord.Kind.Diff, logger.records[2].kind);
        Assert.Equal(1, logger.records[2].diffAmount);
        Assert.Equal(301, logger.records[2].extra["diffSubType"]);
        Assert.True(logger.records[1].extra.ContainsKey("sessionTime"));
        Assert.Contains(console, line => line.Contains("WheelOfFortuneController.UseSpin"));
    }

    [Fact]
    public void UnknownReasonCodeIsLoggedByNumber()
    {
        // An empty Flux table and no Gos table leave the code unnamed, so the record's name is
        // null and the console line falls back to the number.
        LogManager.SetFluxLogReasonCodes(new Dictionary<int, string>());
        LogManagerExtensions.SetGosLogReasonCodes(null);
        RecordingLogger logger = new RecordingLogger();
        LogManager.Instance.addLogger(logger);

        LogManager.Instance.logState(999999);

        Assert.Null(logger.records[0].reasonName);
        Assert.Contains(console, line => line.Contains("State 999999"));
    }

    [Fact]
    public void TimerHelperLogsTheSimulatedTimeBetweenStartAndEnd()
    {
        RecordingLogger logger = new RecordingLogger();
        LogManager.Instance.addLogger(logger);

        TimerHelper.StartTimer("DataManagerInitialize");
        // 60 frames are expected to take about 2 seconds of simulated time, hence the 1.9 to 2.1
        // range.
        EngineLoop.RunFrames(60);
        float seconds = TimerHelper.EndTimer("DataManagerInitialize");

        Assert.InRange(seconds, 1.9f, 2.1f);
        Assert.Equal("DataManagerInitialize", logger.records[0].extra["timer"]);
        // Ending a timer that is no longer running returns -1 and logs a warning as the next
        // record.
        Assert.Equal(-1f, TimerHelper.EndTimer("DataManagerInitialize"));
        Assert.Equal(LogType.Warning, logger.records[1].type);
    }

    [Fact]
    public void ConverterMakesEventsOfActionsAndDiffsButNotOfPlainLines()
    {
        LogConverter converter = new LogConverter();

        // Plain message records produce no event.
        Assert.Null(converter.Convert(new LogRecord { kind = LogRecord.Kind.Message, message = "plain line" }));
        LogConverter.AnalyticsEvent diff = converter.Convert(new LogRecord { kind = LogRecord.Kind.Diff, reasonId = 101000, diffType = 4, diffAmount = 1, reasonName = "LevelManager.CheckLevelUp" });
        // A diff's category is Diff_ plus its diff type, its action is the reason name and its
        // value the diff amount.
        Assert.Equal("Diff_4", diff.category);
        Assert.Equal("LevelManager.CheckLevelUp", diff.action);
        Assert.Equal(1, diff.value);
        LogConverter.AnalyticsEvent action = converter.Convert(new LogRecord { kind = LogRecord.Kind.Action, reasonId = 1106011, reasonItemId = 5 });
        Assert.Equal("Action_11", action.category);
        // With no reason name, the action is the reason id as text and the label is the reason
        // item id as text.
        Assert.Equal("1106011", action.action);
        Assert.Equal("5", action.label);
    }
}
