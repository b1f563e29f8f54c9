/*
 * Defines the Entity Framework Core session for the app: Identity's user and role tables, with
 * UserAccount as the user type, plus sets for teams, manga, chapters, tasks and salaries. Model
 * mapping comes from Identity's base configuration, followed by every configuration class found in
 * this assembly.
 */
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System.Reflection;

namespace TortaNix.Database.Context
{
    public class ApplicationDbContext : IdentityDbContext<UserAccount>
    {
        /// <summary>
        /// Exposes roles as plain IdentityRole, the role type the single-argument base context
        /// uses.
        /// </summary>
        public override DbSet<IdentityRole> Roles { get; set; }
        public ApplicationDbContext() : base()
        {
        }

        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        /// <summary>
        /// Adds no settings, so the provider and connection come only from options passed to the
        /// second constructor.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Runs first so Identity's default mappings exist before the assembly configurations,
            // which can then override them; reversing the order would let Identity defaults win.
            base.OnModelCreating(modelBuilder);
            modelBuilder.ApplyConfigurationsFromAssembly(typeof(ApplicationDbContext).Assembly);
        }

        public DbSet<Team> Teams { get; }
        public DbSet<UserAccount> UserAccounts { get; }
        public DbSet<UserTeam> UserTeam { get; }
        public DbSet<MangaUser> MangaUsers { get; }
        public DbSet<Domain.Entities.MyTask.MyTask> MyTasks { get; }
        public DbSet<Domain.Entities.MyTask.MyTaskHistory> MyTaskHistories { get; set; }
        public DbSet<Domain.Entities.MyTask.MyTaskComment> MyTaskComments { get; set; }
        public DbSet<Domain.Entities.MyTask.MyTaskExecutor> MyTaskExecutors { get; set; }
        public DbSet<Domain.Entities.MangaChapterCoefficient> MangaChapterCoefficients { get; set; }
        public DbSet<Domain.Entities.Accounts.UserTeamSalary> UserTeamSalary { get; set; }
        public DbSet<Domain.Entities.Accounts.UserSalaryHistory> UserSalaryHistory { get; set; }
        public DbSet<Domain.Entities.Manga> Mangas { get; }
        public DbSet<Domain.Entities.MangaChapter> MangaChapters { get; }
    }
}
