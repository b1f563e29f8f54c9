/*
 * Generic EF Core repository that adds, removes and updates entities in the context's change
 * tracker and writes them to the database only when save is true or Save is called.
 */
using TortaNix.Database.Context;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Repositories;
using Microsoft.EntityFrameworkCore;

namespace TortaNix.Database.Repositories;

public class CommonRepository<T>(ApplicationDbContext context) : IRepository<T> where T : BaseEntity, new()
{
    protected readonly ApplicationDbContext _context = context;
    protected readonly DbSet<T> _dbSet = context.Set<T>();

    public async Task Create(T entity, bool save = false)
    {
        await _dbSet.AddAsync(entity);

        // With save left false, a caller can queue several changes and commit them in one
        // SaveChangesAsync call.
        if (save) await Save();
    }

    public Task<T?> GetById(long id)
    {
        return _dbSet.FirstOrDefaultAsync(e => e.Id == id);
    }

    /// <summary>
    /// AsNoTracking returns an entity the context does not track, so edits to it are not saved
    /// unless it is passed to Update.
    /// </summary>
    public Task<T?> GetByIdDetached(long id)
    {
        return _dbSet.AsNoTracking().FirstOrDefaultAsync(e => e.Id == id);
    }

    public Task Delete(T entity, bool save = false)
    {
        _dbSet.Remove(entity);

        return save ? Save() : Task.CompletedTask;
    }

    public Task Update(T entity, bool save = false)
    {
        _dbSet.Update(entity);

        return save ? Save() : Task.CompletedTask;
    }

    public Task Save()
    {
        return _context.SaveChangesAsync();
    }

    public IQueryable<T> GetQuery()
    {
        return _dbSet.AsQueryable();
    }
}
