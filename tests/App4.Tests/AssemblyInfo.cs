// The device stand-in is one static host, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
