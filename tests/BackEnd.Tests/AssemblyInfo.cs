using Xunit;

// The parts keep process-wide settings in statics (GeneralConstants, NLog), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
