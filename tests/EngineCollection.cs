using Xunit;

/// <summary>The tests share the engine stand-in's static state, so they never run in parallel.</summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection {}
