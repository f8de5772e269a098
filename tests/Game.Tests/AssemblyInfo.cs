// The engine stand-in's frame loop is one static world: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
