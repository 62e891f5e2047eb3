using Xunit;

// 测试共用静态缓存（当前班级等）与同一数据库，逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]
