/*
 * Collects system messages across all of the user's buildings. Each building's log data is fetched
 * concurrently, only entries whose record type maps to a specific message status are kept, and the
 * combined list is cached and returned. A building whose log request fails contributes nothing
 * instead of failing the whole call.
 */
using LormeBex.Core.Common;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LormeBex.Core.Repository
{
    public class MessagesDataFacade : IMessagesDataFacade
    {
        private readonly BaseBuildingBarFacade _buildingBarFacade;
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;

        public MessagesDataFacade(BaseBuildingBarFacade buildingBarFacade, IBuildingRepository buildingRepository, ICacheProvider cacheProvider)
        {
            _buildingBarFacade = buildingBarFacade;
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
        }

        public async Task<List<SystemMessage>> GetMessagesAsync(LogType type = LogType.All)
        {
            List<SystemMessage> result = new List<SystemMessage>();

            var buildings = await _buildingBarFacade.GetUserBuildingsAsync();
            // The async lambda starts one log fetch per building as the sequence is enumerated.
            // Task.WhenAll then awaits them together, and its array keeps building order.
            var tasks = buildings.Select(async building =>
            {
                var logsResult = await _buildingRepository.GetLogData(building.Id, type, -60, 100);
                if (logsResult.IsFailed)
                {
                    return Enumerable.Empty<SystemMessage>();
                }

                // Entries that map to MessageStatus.All are dropped, so each message carries a
                // specific status. The same mapping runs again below to set Status.
                var filteredLogs = logsResult.Value.FindAll(log => log.RecordType.GetMessageStatusByLogType() != MessageStatus.All);

                return filteredLogs.Select(item => new SystemMessage
                {
                    Texts = item.Texts,
                    UserName = item.UserName,
                    Ack = item.Ack,
                    AutoHeal = item.AutoHeal,
                    Date = item.DateTime,
                    HasContract = building.HasContract,
                    IsLegacySmartGuardDevice = building.IsLegacySmartGuardDevice,
                    Status = item.RecordType.GetMessageStatusByLogType(),
                    BuildingId = item.BuildingId,
                });
            });

            var results = await Task.WhenAll(tasks);
            results.Apply(result.AddRange);

            // The cache receives the same list instance that is returned to the caller.
            _cacheProvider.SetMessages(result);
            return result;        
        }
    }
}
