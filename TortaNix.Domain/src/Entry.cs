/*
 * Registers the domain services in the dependency injection container with scoped lifetime and
 * returns the same collection so calls can be chained. UserService backs both IExecutorService and
 * IUserService, and the configuration argument is not read.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TortaNix.Domain.Repositories;
using TortaNix.Domain.Services;

namespace TortaNix.Domain
{
    public static class Entry
    {
        public static IServiceCollection AddDomain(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            return serviceCollection
                .AddScoped<IMangaService, MangaService>()
                .AddScoped<IMyTaskService, MyTaskService>()
                .AddScoped<IExecutorService, UserService>()
                .AddScoped<IUserService, UserService>()
                .AddScoped<IMangaChapterService, MangaChapterService>()
                .AddScoped<ISalaryService,SalaryService>();
        }
    }
}
