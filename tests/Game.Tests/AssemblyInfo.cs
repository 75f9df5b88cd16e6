using Xunit;

// The game and the engine stand-in keep global state (scenes, singletons, time): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
