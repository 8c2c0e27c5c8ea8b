// One MonoGame Game (and one GraphicsDevice) at a time: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
