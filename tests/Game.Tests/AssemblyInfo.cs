// The engine stand-in keeps its state in statics, as Unity has one world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
