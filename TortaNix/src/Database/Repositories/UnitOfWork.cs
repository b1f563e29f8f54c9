/*
 * Commits every change tracked by the injected ApplicationDbContext in one SaveChangesAsync call,
 * letting repositories on that context defer saving.
 */
using TortaNix.Database.Context;
using TortaNix.Domain.Services;

namespace TortaNix.Database.Repositories;

public class UnitOfWork : IUnitOfWork
{
    private readonly ApplicationDbContext _context;
    
    public UnitOfWork(ApplicationDbContext context)
    {
        _context = context;
    }
    
    public Task SaveChanges()
    {
        return _context.SaveChangesAsync();
    }
}
