// ゲームと Unity の代役は静的な状態を持つので、テストは一つずつ走らせる
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
