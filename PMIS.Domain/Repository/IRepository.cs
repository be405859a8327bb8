/*
 * Generic data access contract for an entity class. It offers lookup by integer ID, queryable
 * reads with an optional filter, and adds and removes for one entity or many.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PMIS.Domain.Repository
{
    public interface IRepository<T> where T : class
    {
        T Get(int ID);
        IQueryable<T> GetAll(int Skip = 0, int Take = 0, Expression<Func<T, bool>> perdicate = null);
        IQueryable<T> Find(Expression<Func<T, bool>> perdicate);
        void Add(T Entity);
        void AddRange(IEnumerable<T> Entities);
        void Remove(T Entity);
        void RemoveRange(IEnumerable<T> Entities);
    }
}
