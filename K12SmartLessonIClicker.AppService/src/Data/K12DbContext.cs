/*
 * Entity Framework 6 context over MySQL through MySql.Data. The static constructor registers a
 * migrating initializer, which runs on the first use of the context in the process. The migrations
 * configuration enables automatic migrations and plugs in the MySQL SQL generator. It also plugs
 * in a history context whose text columns get a different type.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.History;
using K12SmartLessonIClicker.EntityFramework.Entities;
using MySql.Data.Entity;

namespace K12SmartLessonIClicker.Data.Platform
{
    /// <summary>
    /// 本地数据库，连接串取自运行程序的配置文件（K12SmartLessonIClicker）。首次使用时建库，
    /// 模型增加的表和列自动补上，已有数据保留。
    /// </summary>
    [DbConfigurationType(typeof(MySqlEFConfiguration))]
    public class K12DbContext : DbContext
    {
        static K12DbContext()
        {
            // Passing true makes the initializer migrate the database of the context instance that
            // triggered it, using that context's connection string.
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<K12DbContext, K12DbMigrationsConfiguration>(true));
        }

        /// <summary>
        /// With the name= form, the connection string entry must exist in configuration. If it is
        /// missing, EF throws instead of creating a database by convention.
        /// </summary>
        public K12DbContext() : base("name=K12SmartLessonIClicker")
        {
        }

        public DbSet<Tb_ClassRecord> ClassRecords { get; set; }
        public DbSet<Tb_UseQuestion> UseQuestions { get; set; }
        public DbSet<Tb_QuestionResult> QuestionResults { get; set; }
        public DbSet<Tb_LibraryPackage> LibraryPackages { get; set; }
        public DbSet<Tb_QuestionGroup> QuestionGroups { get; set; }
        public DbSet<Tb_Question> Questions { get; set; }
        public DbSet<Tb_TeacherClass> TeacherClasses { get; set; }
    }

    public sealed class K12DbMigrationsConfiguration : DbMigrationsConfiguration<K12DbContext>
    {
        public K12DbMigrationsConfiguration()
        {
            // AutomaticMigrationsDataLossAllowed stays at its default of false. A model change
            // that would drop a table or a column therefore makes the migration throw instead of
            // discarding data.
            AutomaticMigrationsEnabled = true;
            // Both registrations are keyed by the MySql.Data provider invariant name. They take
            // effect only for connections that use that provider.
            SetSqlGenerator("MySql.Data.MySqlClient", new MySqlMigrationSqlGenerator());
            SetHistoryContextFactory("MySql.Data.MySqlClient", (connection, schema) => new K12HistoryContext(connection, schema));
        }
    }

    /// <summary>
    /// 迁移记录表的文本列用 varchar：nvarchar 在 MariaDB 中是 utf8mb3，MySql.Data 读不了
    /// </summary>
    public sealed class K12HistoryContext : HistoryContext
    {
        public K12HistoryContext(DbConnection existingConnection, string defaultSchema) : base(existingConnection, defaultSchema)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The base call comes first so that the default history model exists before its column
            // types are overridden.
            base.OnModelCreating(modelBuilder);
            modelBuilder.Entity<HistoryRow>().Property(h => h.MigrationId).HasColumnType("varchar");
            modelBuilder.Entity<HistoryRow>().Property(h => h.ContextKey).HasColumnType("varchar");
            modelBuilder.Entity<HistoryRow>().Property(h => h.ProductVersion).HasColumnType("varchar");
        }
    }
}
