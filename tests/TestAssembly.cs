using Xunit;

// Mono's WinForms does not stand tests run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
