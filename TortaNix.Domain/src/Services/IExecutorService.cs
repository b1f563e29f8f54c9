/*
 * Finds the user for a stage of a manga and team, or null.
 */
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;

namespace TortaNix.Domain.Services;

public interface IExecutorService
{
    Task<UserAccount?> GetExecutorForStage(long mangaId, long teamId, MyTaskStage stage);
}
