// The tests point the program's static Globals (paths, connection string) at their own folders,
// so test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
