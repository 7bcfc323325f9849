using Xunit;

// The engine stand-in keeps one frame loop per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
