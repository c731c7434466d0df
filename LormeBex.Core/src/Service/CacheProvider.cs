/*
 * Keeps app data as JSON files in the app data directory and holds the building list in memory, so
 * screens can show the last data they received. Each Set method serialises a value to a fixed or
 * id-based file name, and the matching Get method reads it back. Most Get methods return an empty
 * list or a new object when the file is missing or cannot be read; GetEnergy and GetHeatingLoops
 * return null instead. GetBuildings, SetBuildings and ClearSitesAndBuildings share the in-memory
 * list, and the Clear methods delete the files by name or pattern.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LormeBex.Core.Common;
using LormeBex.Core.Logging;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel.Energy;
using LormeBex.Core.ViewModel.Messages;
using LormeBex.Core.ViewModel.Rooms;
using Serilog;
using System.Text.Json;
using System.Threading.Tasks;
using FluentResults;
using Xamarin.Essentials;

namespace LormeBex.Core.Service
{
    internal class CacheProvider : ICacheProvider
    {
        protected readonly ILogger Logger = Log.Logger.ForSource<CacheProvider>();

        /// <summary>
        /// Ends with the directory separator, so file names can be appended directly.
        /// </summary>
        private static string AppDirectory = $"{FileSystem.AppDataDirectory}{Path.DirectorySeparatorChar}";

        /// <summary>
        /// Null means the list has not been loaded yet; GetBuildings fills it from disk on first
        /// use.
        /// </summary>
        private List<SitesAndBuildings> _buildingsListInMemory;
        private readonly IHudService _hudService;

        public CacheProvider(IHudService hudService)
        {
            _hudService = hudService;
        }

        public Task ClearAll()
        {
            // Runs on the thread pool, and the catch below keeps the returned task from faulting
            // because of a failed delete.
            return Task.Run(() =>
            {
                try
                {
                    // Preferences are cleared first, all but the language the user chose; any
                    // file error below is swallowed, so a failure part way leaves the later caches
                    // in place.
                    var language = Preferences.Get(Constants.LanguagePreferenceKey, null);
                    Preferences.Clear();
                    Preferences.Set(Constants.LanguagePreferenceKey, language);

                    ClearHomeData();
                    ClearSitesAndBuildings();
                    ClearMessages();
                    ClearEnergy();
                    ClearRooms();
                }
                catch
                {
                    // ignored
                }
            });
        }

        public void ClearHomeData()
        {
            File.Delete(AppDirectory + "home_messages.json");
            File.Delete(AppDirectory + "home_buildings.json");
        }

        public void ClearSitesAndBuildings()
        {
            _buildingsListInMemory = null;
            File.Delete(AppDirectory + "buildings.json");
        }

        public void ClearMessages()
        {
            File.Delete(AppDirectory + "messages.json");
        }

        public void ClearEnergy()
        {
            // The pattern also matches the energy_heating_loops_ files, so heating loop data is
            // cleared here too.
            foreach (var file in new DirectoryInfo(AppDirectory).EnumerateFiles("energy_*.json"))
            {
                file.Delete();
            }
        }

        public void ClearRooms()
        {
            // The pattern also matches the rooms_order_ files, so room order lists are deleted by
            // this loop.
            foreach (var file in new DirectoryInfo(AppDirectory).EnumerateFiles("rooms_*.json"))
            {
                file.Delete();
            }

            File.Delete(AppDirectory + "rooms_order_*.json");
        }

        public Room GetRoom(int buildingId, long roomId)
        {
            try
            {
                return JsonSerializer.Deserialize<Room>(File.ReadAllText($"{AppDirectory}rooms_{buildingId}_{roomId}.json"));
            }
            catch
            {
                // Returns a default Room rather than null when the file is missing or holds bad
                // JSON.
                return new Room();
            }
        }

        public void SetRoom(Room room)
        {
            var json = JsonSerializer.Serialize(room);
            // The file name comes from the room's own BuildingId, while SetRooms takes the
            // building id as a parameter.
            File.WriteAllText($"{AppDirectory}rooms_{room.BuildingId}_{room.RoomId}.json", json);
        }

        public List<Room> GetRooms(int buildingId)
        {
            List<Room> SortedRooms(ICollection<Room> res)
            {
                // An id missing from the order gets IndexOf -1 and sorts first; for example, order
                // [5, 3] and rooms 3, 5, 7 give 7, 5, 3.
                var ids = GetRoomOrder(buildingId);
                return ids.IsNullOrEmpty()
                    ? res.ToList()
                    : res.OrderBy(x => ids.IndexOf(x.RoomId)).ToList();
            }

            try
            {
                var list = new List<Room>();
                // The underscore after the id keeps building 1 from matching building 12's files.
                foreach (var file in new DirectoryInfo(AppDirectory).EnumerateFiles($"rooms_{buildingId}_*.json"))
                {
                    var room = JsonSerializer.Deserialize<Room>(File.ReadAllText(file.FullName));
                    list.Add(room);
                }

                return SortedRooms(list);
            }
            catch
            {
                // A single unreadable file makes the whole result empty, not just that one room.
                return new List<Room>();
            }
        }
        public void SetRooms(int buildingId, List<Room> list)
        {
            // Deletes existing files first, so rooms left out of the new list no longer appear;
            // the order file is left as it is.
            foreach (var file in new DirectoryInfo(AppDirectory).EnumerateFiles($"rooms_{buildingId}_*.json"))
            {
                file.Delete();
            }

            foreach (var room in list)
            {
                var json = JsonSerializer.Serialize(room);
                File.WriteAllText($"{AppDirectory}rooms_{buildingId}_{room.RoomId}.json", json);
            }
        }
        public List<long> GetRoomOrder(int buildingId)
        {
            try
            {
                return JsonSerializer.Deserialize<List<long>>(File.ReadAllText($"{AppDirectory}rooms_order_{buildingId}.json"));
            }
            catch
            {
                return new List<long>();
            }
        }

        public void SetRoomsOrder(int buildingId, List<Room> list)
        {
            // Only the ids are stored, in list order; GetRooms sorts by their position in this
            // list.
            var data = list.Select(a => a.RoomId).ToList();
            File.WriteAllText($"{AppDirectory}rooms_order_{buildingId}.json", JsonSerializer.Serialize(data));
        }

        public List<SitesAndBuildings> GetBuildings()
        {
            try
            {
                // The first successful read sorts by Id and keeps the list in memory; later calls
                // return that same instance without reading the file again.
                return _buildingsListInMemory
                       ?? (_buildingsListInMemory = JsonSerializer.Deserialize<List<SitesAndBuildings>>(File.ReadAllText(AppDirectory + "buildings.json"))
                           .OrderBy(a => a.Id).ToList());
            }
            catch
            {
                // Clears the cache so the next call tries the file again.
                _buildingsListInMemory = null;
                return new List<SitesAndBuildings>();
            }
        }

        public void SetBuildings(List<SitesAndBuildings> list)
        {
            var json = JsonSerializer.Serialize(list);

            File.WriteAllText(AppDirectory + "buildings.json", json);

            // Keeps the caller's list instance, unsorted, so changes the caller makes to it show
            // up in later GetBuildings calls.
            _buildingsListInMemory = list;

            if (Debugger.IsAttached)
            {
                _hudService.ShowToast($"Cached {list.Count} buildings.");
            }
        }

        public void SetHomeData<TObject>(
            List<TObject> list)
        {
            // Only ErrorMessageDataItem and BuildingDataItem entries are kept; items of any other
            // type are dropped.
            var messages = JsonSerializer.Serialize(list.OfType<ErrorMessageDataItem>());
            var buildings = JsonSerializer.Serialize(list.OfType<BuildingDataItem>());

            File.WriteAllText(AppDirectory + "home_messages.json", messages);
            File.WriteAllText(AppDirectory + "home_buildings.json", buildings);
        }

        public List<object> GetHomeData()
        {
            try
            {
                var messagesJson = File.ReadAllText(AppDirectory + "home_messages.json");
                var buildingsJson = File.ReadAllText(AppDirectory + "home_buildings.json");

                var messages = JsonSerializer.Deserialize<List<ErrorMessageDataItem>>(messagesJson);
                var buildings = JsonSerializer.Deserialize<List<BuildingDataItem>>(buildingsJson);

                // Messages come first, followed by buildings ordered by Id; if either file is
                // missing, the result is an empty list.
                var list = new List<object>(messages);
                list.AddRange(buildings.OrderBy(a => a.Id));

                return list;
            }
            catch
            {
                return new List<object>();
            }
        }

        public List<SystemMessage> GetMessages()
        {
            try
            {
                return JsonSerializer.Deserialize<List<SystemMessage>>(File.ReadAllText(AppDirectory + "messages.json"));
            }
            catch
            {
                return new List<SystemMessage>();
            }
        }

        public void SetMessages(List<SystemMessage> list)
        {
            var json = JsonSerializer.Serialize(list);

            File.WriteAllText(AppDirectory + "messages.json", json);
        }

        public void SetEnergy(EnergyChart energyChart)
        {
            var json = JsonSerializer.Serialize(energyChart);
            // The interval's enum name is part of the file name, so each building and interval
            // pair has its own file.
            File.WriteAllText($"{AppDirectory}energy_{energyChart.BuildingId}_{energyChart.Interval}.json", json);
        }

        public EnergyChart GetEnergy(int id, ChartInterval interval)
        {
            try
            {
                return JsonSerializer.Deserialize<EnergyChart>(File.ReadAllText($"{AppDirectory}energy_{id}_{interval}.json"));
            }
            catch
            {
                return null;
            }
        }

        public void SetHeatingLoopInfo(int buildingId, List<HeatingLoopInfo> heatingLoopInfos)
        {
            var json = JsonSerializer.Serialize(heatingLoopInfos);
            File.WriteAllText($"{AppDirectory}energy_heating_loops_{buildingId}.json", json);
        }

        public List<HeatingLoopInfo> GetHeatingLoops(int buildingId)
        {
            try
            {
                return JsonSerializer.Deserialize<List<HeatingLoopInfo>>(File.ReadAllText($"{AppDirectory}energy_heating_loops_{buildingId}.json"));
            }
            catch
            {
                return null;
            }
        }

        public void SaveBuildings()
        {
            // Writes the current list back to disk and holds a new copy in memory; if nothing is
            // cached and the file cannot be read, this writes an empty list.
            SetBuildings(GetBuildings().ToList());
        }

        public async Task<Result<SitesAndBuildings>> GetBuildingByIdAsync(int id)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // SingleOrDefault throws when two buildings share the id, and the catch below
                    // turns that into a failed Result carrying the exception message.
                    var result = GetBuildings()
                        .SingleOrDefault(a => a.Id == id);

                    return ReferenceEquals(result, null)
                        ? Result.Fail<SitesAndBuildings>($"Building with id = {id} not found")
                        : Result.Ok(result);
                }
                catch (Exception ex)
                {
                    return Result.Fail<SitesAndBuildings>(ex.Message);
                }
            });
        }
    }
}
