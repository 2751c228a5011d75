using Xunit;

// The tests share one GPS setting file and one Fluid host at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
