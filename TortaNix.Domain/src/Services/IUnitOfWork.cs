/*
 * Exposes a single asynchronous SaveChanges call for committing pending work.
 */
namespace TortaNix.Domain.Services;

public interface IUnitOfWork
{
    Task SaveChanges();
}
