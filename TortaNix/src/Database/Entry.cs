/*
 * Registers the SQLite-backed EF Core context and the repository layer with dependency injection,
 * all scoped, so that within one scope every repository and the unit of work share the same
 * context instance.
 */
using TortaNix.Database.Context;
using TortaNix.Database.Repositories;
using TortaNix.Domain.Repositories;
using TortaNix.Domain.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TortaNix.Database;

public static class Entry
{
    public static IServiceCollection AddDatabase(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        // Both the context and its options get scoped lifetime, matching the repositories that
        // receive the context.
        serviceCollection.AddDbContext<ApplicationDbContext>(options =>
        {
            options.UseSqlite(configuration.GetConnectionString("DefaultConnection"));
        }, ServiceLifetime.Scoped, ServiceLifetime.Scoped);

        serviceCollection
            .AddScoped<IMangaRepository, MangaRepository>()
            .AddScoped<IMyTaskRepository, MyTaskRepository>()
            .AddScoped<IUserRepository, UserRepository>()
            .AddScoped<IUserTeamRepository, UserTeamRepository>()
            .AddScoped(typeof(IRepository<>), typeof(CommonRepository<>))
            .AddScoped<IUnitOfWork, UnitOfWork>();

        return serviceCollection;
    }
}
