/*
 * Gives EF Core data access for one entity type, with every call going through Context.Set<T>().
 * Add and Remove calls only mark entities as added or deleted in the context's change tracker.
 * None of these methods call SaveChanges, so the caller must save the shared context. Queries
 * return deferred IQueryable results that run only when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace PMIS.Domain.Repository
{
    public class Repository<T> : IRepository<T> where T : class
    {
        protected readonly DbContext Context;

        public Repository(DbContext context)
        {
            this.Context = context;
        }


        public void Add(T Entity)
        {
            this.Context.Set<T>().Add(Entity);
        }

        public void AddRange(IEnumerable<T> Entities)
        {
            this.Context.Set<T>().AddRange(Entities);
        }

        public IQueryable<T> Find(Expression<Func<T, bool>> perdicate)
        {
            return this.Context.Set<T>().Where(perdicate);
        }

        public T Get(int ID)
        {
            // DbSet.Find returns an entity already tracked with this key without a database query;
            // otherwise it queries by primary key and returns null if none exists.
            return this.Context.Set<T>().Find(ID);
        }

        public T GetByGUID(Guid GUID)
        {
            // Matches on a mapped property named GUID, so T must have one.
            return this.Context.Set<T>().FirstOrDefault(e => EF.Property<Guid>(e, "GUID") == GUID);
        }

        public IQueryable<T> GetAll(int Skip = 0, int Take = 0, Expression<Func<T, bool>> perdicate = null)
        {
            IQueryable<T> Entities;

            if (perdicate != null)
            {
                Entities = this.Context.Set<T>().Where(perdicate).AsQueryable();
            }
            else
            {
                Entities = this.Context.Set<T>().AsQueryable();
            }


            // A Take of 0 turns paging off and ignores Skip; Skip 20 with Take 10 yields the 21st
            // to 30th rows.
            if (Take > 0)
            {
                Entities = Entities.Skip(Skip).Take(Take);
            }


            return Entities;

        }

        public void Remove(T Entity)
        {
            // A null entity is ignored instead of passed to the DbSet.
            if (Entity != null)
                this.Context.Set<T>().Remove(Entity);
        }

        public void RemoveRange(IEnumerable<T> Entities)
        {
            this.Context.Set<T>().RemoveRange(Entities);
        }


    }
}
