/*
 * Each UnitOfWork owns one K12DbContext, and every Repository it returns wraps a DbSet of that
 * same context. Changes made through any of its repositories are therefore tracked together and
 * saved by a single Commit. Repositories never save on their own.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace K12SmartLessonIClicker.Data.Platform
{
    public interface IUnitOfWork
    {
        Repository<T> Repository<T>() where T : class;

        /// <summary>
        /// 保存全部改动，新增行的 Id 随之填好
        /// </summary>
        void Commit();
    }

    public class UnitOfWork : IUnitOfWork, IDisposable
    {
        private readonly K12DbContext _context = new K12DbContext();

        public Repository<T> Repository<T>() where T : class
        {
            // Each call returns a new wrapper, but always over the same context's set.
            return new Repository<T>(_context.Set<T>());
        }

        public void Commit()
        {
            _context.SaveChanges();
        }

        public void Dispose()
        {
            // After disposal, repositories obtained earlier fail when used.
            _context.Dispose();
        }
    }

    public class Repository<T> where T : class
    {
        private readonly DbSet<T> _set;

        public Repository(DbSet<T> set)
        {
            _set = set;
        }

        /// <summary>
        /// 第一条符合条件的记录，没有时为 null
        /// </summary>
        public T First(Expression<Func<T, bool>> predicate)
        {
            return _set.FirstOrDefault(predicate);
        }

        public IQueryable<T> AsQueryable()
        {
            // The DbSet itself is returned. Queries built on it run in the database, and the
            // entities they return are tracked for Commit.
            return _set;
        }

        public T Add(T entity)
        {
            return _set.Add(entity);
        }

        public void Delete(T entity)
        {
            // Remove only marks the entity as deleted; the row is removed on Commit. The entity
            // must be tracked by this context.
            _set.Remove(entity);
        }
    }
}
