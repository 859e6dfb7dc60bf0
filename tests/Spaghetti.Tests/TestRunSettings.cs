// SpaghettiConfiguration.Instance is one static value that the tests set, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
