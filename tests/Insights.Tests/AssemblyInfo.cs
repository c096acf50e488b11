using Xunit;

// The stand-ins keep their state in static members: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
