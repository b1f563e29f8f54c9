/*
 * Manages mangas for a user, and gates every change (create, update, delete, participant linking)
 * on that user holding the Master role in the manga's team, while reads are not gated.
 * UserIsMaster loads the user with team memberships and tests the role flag. Missing rights raise
 * AuthenticationException, and unknown ids raise NotFoundEntityException.
 */
using System.Security.Authentication;
using TortaNix.Domain.Entities;
using TortaNix.Domain.Entities.Accounts;
using TortaNix.Domain.Enums;
using TortaNix.Domain.Exceptions;
using TortaNix.Domain.Repositories;

namespace TortaNix.Domain.Services
{
    public class MangaService : IMangaService
    {
        private readonly IMangaRepository _repository;
        private readonly IUserRepository _userRepository;

        public MangaService(IMangaRepository repository, IUserRepository userRepository)
        {
            _repository = repository;
            _userRepository = userRepository;
        }

        public async Task Create(string userId, Manga manga)
        {
            if (!await UserIsMaster(userId, manga.TeamId))
                throw new AuthenticationException("Пользователь не является мастером команды!");

            await _repository.Create(manga, true);
        }

        /// <summary>
        /// Returns false rather than throwing when the user does not exist or is not in the team.
        /// HasFlag means a role that combines Master with other flags still counts.
        /// </summary>
        private async Task<bool> UserIsMaster(string userId, long teamId)
        {
            var user = await _userRepository.GetUser(userId, GetUserWith.Team);
            return user?.UserTeams
                .FirstOrDefault(ut => ut.TeamId == teamId)?.RoleType
                .HasFlag(UserRoleType.Master) ?? false;
        }

        public async Task Update(string userId, Manga manga)
        {
            var oldManga = await _repository.GetById(manga.Id, GetMangaWith.None);

            if (oldManga == null)
                throw new NotFoundEntityException(nameof(Manga), manga.Id);

            // Rights are checked against the stored manga's team, so the TeamId in the incoming
            // manga plays no part.
            if (!await UserIsMaster(userId, oldManga.TeamId))
                throw new AuthenticationException("Пользователь не является мастером команды!");

            // Only the name is copied, and other fields of the incoming manga are ignored.
            oldManga.Name = manga.Name;

            await _repository.Save();
        }

        public Task<List<Manga>> GetForUser(string userId)
        {
            return _repository.GetForUser(userId);
        }

        public async Task Delete(string userId, long id)
        {
            var manga = await _repository.GetById(id, GetMangaWith.None);

            if (manga == null)
                throw new NotFoundEntityException(nameof(Manga), id);

            if (!await UserIsMaster(userId, manga.TeamId))
                throw new AuthenticationException("Пользователь не является мастером команды!");
            
            await _repository.Delete(manga, true);
        }

        public Task<Manga?> Get(long mangaId, GetMangaWith getMangaWith)
        {
            return _repository.GetById(mangaId, getMangaWith);
        }

        public async Task LinkParticipants(string userId, long mangaId, List<MangaUser> users)
        {
            var manga = await _repository.GetById(mangaId, GetMangaWith.Participants);

            if (manga == null)
                throw new NotFoundEntityException(nameof(Manga), mangaId);

            if (!await UserIsMaster(userId, manga.TeamId))
                throw new AuthenticationException("Пользователь не является мастером команды!");

            // The roles of all given users are OR-ed together and must equal AllWithoutMaster
            // exactly. If a required role is missing or any user carries Master, the union differs
            // and the call fails, but several users may share one role.
            UserRoleType roles = 0;
            foreach (var user in users)
            {
                // Each passed entry is modified here, even when the role check below then throws.
                user.MangaId = mangaId;
                roles |= user.Role;
            }

            if (roles != UserRoleType.AllWithoutMaster)
                throw new ArgumentException("Выбраны не все роли!");

            // Existing participants are cleared before the new list is assigned and saved.
            await _repository.ClearParticipants(manga.Participants, false);

            manga.Participants = users;
            await _repository.Save();
        }
    }
}
