using Xunit;

// The program's managers are singletons (MelvivexMain.Instance, UserManager.Instance, ...), so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
