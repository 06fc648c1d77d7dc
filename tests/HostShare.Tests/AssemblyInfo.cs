// The program keeps its folders, database and map layers in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
