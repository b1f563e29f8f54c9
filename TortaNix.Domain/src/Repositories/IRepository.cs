/*
 * Generic CRUD contract for any BaseEntity subtype, with a detached lookup, optional save flags
 * and an IQueryable for composed queries.
 */
using TortaNix.Domain.Entities;

namespace TortaNix.Domain.Repositories;

public interface IRepository<T> where T : TortaNix.Domain.Entities.BaseEntity
{
    Task Create(T entity, bool save = false);

    Task<T> GetById(long id);

    Task<T> GetByIdDetached(long id);

    Task Delete(T entity, bool save = false);

    Task Update(T entity, bool save = false);

    Task Save();

    IQueryable<T> GetQuery();
}
