/*
 * Holds cached building-related data per area: rooms and their order, buildings, home data,
 * messages, energy charts and heating loops. Each area can be cleared on its own, or all at once.
 * Rooms and heating loops are looked up by building id, and energy charts by id and interval.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Energy;
using LormeBex.Core.ViewModel.Messages;
using LormeBex.Core.ViewModel.Rooms;

namespace LormeBex.Core.Service
{
    public interface ICacheProvider
    {
        /// <summary>
        /// This is the only getter that is async and wrapped in a Result.
        /// </summary>
        Task<Result<SitesAndBuildings>> GetBuildingByIdAsync(int id);
        
        /// <summary>
        /// Asynchronous, unlike the per-area clear methods below.
        /// </summary>
        Task ClearAll();
        void ClearHomeData();
        void ClearSitesAndBuildings();
        void ClearMessages();
        void ClearEnergy();
        void ClearRooms();

        Room GetRoom(int buildingId, long roomId);
        void SetRoom(Room room);
        List<Room> GetRooms(int buildingId);
        List<long> GetRoomOrder(int buildingId);
        /// <summary>
        /// Takes Room objects, while GetRoomOrder gives back only long room ids.
        /// </summary>
        void SetRoomsOrder(int buildingId, List<Room> list);
        void SetRooms(int buildingId, List<Room> list);
        
        List<SitesAndBuildings> GetBuildings();
        void SetBuildings(List<SitesAndBuildings> list);
        
        /// <summary>
        /// Stored with a generic element type but read back by GetHomeData as a list of object, so
        /// callers must cast.
        /// </summary>
        void SetHomeData<TObject>(List<TObject> list);
        List<object> GetHomeData();

        List<SystemMessage> GetMessages();
        void SetMessages(List<SystemMessage> list);

        void SetEnergy(EnergyChart energyChart);
        /// <summary>
        /// Looked up by id together with chart interval.
        /// </summary>
        EnergyChart GetEnergy(int id, ChartInterval interval);

        void SetHeatingLoopInfo(int buildingId, List<HeatingLoopInfo> heatingLoopInfos);
        List<HeatingLoopInfo> GetHeatingLoops(int buildingId);
        
        void SaveBuildings();
    }
}
