using Xunit;

// The tests share static state (Settings addresses, the Mvx container): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
