using Xunit;

// WinForms code runs on one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
