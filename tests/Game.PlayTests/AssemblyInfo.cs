// The engine stand-in is static: tests that touch it run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
