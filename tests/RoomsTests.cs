using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LormeBex.Core;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Landing.Rooms;
using LormeBex.Core.ViewModel.Rooms;
using Xamarin.Essentials;
using Xunit;

namespace LormeBex.Tests
{
    public class RoomsTests
    {
        // The manual-mode reminder comes with the home data, at the sign-in or one command later.
        static readonly string[] SignedInRooms = { "tap loginButton", "tap btnCancel", "tap btnCancel", "tap nav_rooms" };

        static string[] Run(params string[] commands) => PhoneRun.Run(SignedInRooms.Concat(commands).ToArray());

        static string Names(string screen) => string.Join(",", screen.Split('\n').Where(l => l.Contains("roomNameText TextView")).Select(l => l.Split('"')[1]));

        [Fact]
        public void RoomsInfoPageAndTooColdOffsetsPerLoopWithTheLock()
        {
            var screens = Run("tap coldButton", "type slider 1.5", "type slider#1 -1", "tap activateButton", "tap btnYes", "tap btnYes",
                "tap nav_home", "tap nav_rooms", "tap coldButton", "tap btnYes",
                "tap closeView", "tap toolbar", "tap Manage buildings and users", "tap Obergeschoss", "tap btn_smart", "back", "back",
                "tap Wohnung Altstadt", "tap coldButton");

            Assert.Contains("htmlText WebView \"Every room at its own temperature", screens[4]);
            Assert.Contains("Tip: each degree more", screens[6]);
            Assert.Contains("title TextView \"Temperature adjusted\"", screens[9]);
            // Home reloads the loops from the server; the next change meets the 24-hour lock.
            Assert.Contains("changed recently", screens[13]);
            Assert.Contains("slider Slider 1.5 (-5..5)", screens[14]);
            Assert.Contains("slider Slider -1 (-5..5)", screens[14]);
            // The loop settings emptied the home cache and Home stayed under them: no loops, so "too cold" is off.
            Assert.Contains("coldButton Button \"Change temperature\" [dimmed]", screens[22]);
            Assert.Contains("(nothing to tap: coldButton)", screens[23]);
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
        }

        [Fact]
        public void SmartComfortRoomsKeepTheDraggedOrder()
        {
            var dataFolder = PhoneRun.NewDataFolder();
            var screens = PhoneRun.RunIn(dataFolder, SignedInRooms.Append("tap Stadthaus Lindenhof").Append("drag recyclerView 0 3").ToArray());

            Assert.Equal("Wohnzimmer,Küche,Bad,Schlafzimmer,Büro", Names(screens[5]));
            Assert.Contains("temperatureText1 TextView \"22.0 °C\"", screens[5]);
            Assert.Contains("temperatureText2 TextView \"21.4 °C\"", screens[5]);
            Assert.Equal("Küche,Bad,Schlafzimmer,Wohnzimmer,Büro", Names(screens[6]));

            var again = PhoneRun.RunIn(dataFolder, "tap nav_rooms", "tap Stadthaus Lindenhof");
            Assert.Equal("Küche,Bad,Schlafzimmer,Wohnzimmer,Büro", Names(again[2]));
        }

        [Fact]
        public void RoomDetailsChangesComeBackOnTheNextRead()
        {
            var screens = Run("tap Stadthaus Lindenhof", "tap Wohnzimmer", "tap button_plus", "tap button_aus", "tap button_plus",
                "tap image_icon", "tap type6", "tap button_minus", "tap renameSmartComfortButton", "type input Stube", "tap btnYes",
                "tap toolbar", "tap nav_home", "tap nav_rooms", "tap Stube");

            Assert.Contains("button_auto MaterialButton \"Auto\" [checked]", screens[6]);
            Assert.Contains("text_target_temp TextView \"22.5 °C\"", screens[7]);
            Assert.Contains("button_aus MaterialButton \"Off\" [checked]", screens[8]);
            Assert.Contains("type1 ImageView ic_room_type_living [selected]", screens[10]);
            Assert.Contains("type6 ImageView ic_room_type_bathroom", screens[10]);
            var reread = screens[19];
            Assert.Contains("titleView TextView \"Stube\"", reread);
            Assert.Contains("image_icon ImageView ic_room_type_bathroom", reread);
            Assert.Contains("text_target_temp TextView \"22.5 °C\"", reread);
            Assert.Contains("button_aus MaterialButton \"Off\" [checked]", reread);
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
        }

        [Fact]
        public void NightAndHolidayReductionGoToTheChosenRooms()
        {
            var screens = Run("tap Stadthaus Lindenhof", "tap Wohnzimmer", "tap change_temp_btn", "tap nightIncrease", "tap holidayDecrease",
                "tap copySettingsBtn", "check Büro", "tap activateButton", "back", "tap renameSmartComfortButton", "type input Stube", "tap btnYes",
                "back", "tap nav_home", "tap nav_rooms", "tap Büro", "tap change_temp_btn");

            Assert.Contains("nightTemperatureText TextView \"24.5 °C\"", screens[8]);
            Assert.Contains("holidayTemperatureText TextView \"25.5 °C\"", screens[9]);
            // Renamed after the copy, the room has its new name on its tab and in the list.
            Assert.Contains("titleView TextView \"Stube\"", screens[16]);
            Assert.Contains("roomNameText TextView \"Stube\"", screens[17]);
            // Büro (target 21.0) now has Wohnzimmer's reductions 2.5 and 3.5.
            Assert.Contains("nightTemperatureText TextView \"23.5 °C\"", screens[21]);
            Assert.Contains("holidayTemperatureText TextView \"24.5 °C\"", screens[21]);
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
        }

        static async Task<SitesAndBuildings> SignedInBuilding(long id)
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            Assert.True((await Resolver.Resolve<IUserRepository>().SignInAsync()).IsSuccess);
            return (await Resolver.Resolve<IBuildingRepository>().GetSitesAndBuildingsAsync()).Value.Single(a => a.Id == id);
        }

        static async Task<List<Room>> Load(SmartCareRoomTabViewModel tab)
        {
            tab.SendAppearing(null);
            await CoreFixture.WaitFor(() => tab.IsBusy ? null : tab.Rooms);
            return tab.Rooms.ToList();
        }

        [Fact]
        public async Task RoomTemperaturesAndModesComeFromTheRoomDatapoints()
        {
            var building = await SignedInBuilding(103);
            var tab = Resolver.Resolve<SmartCareRoomTabViewModel>();
            tab.Building = building;
            var rooms = (await Load(tab)).ToDictionary(a => a.Name);

            var living = rooms["Wohnzimmer"];
            Assert.Equal((21.4, 22.0, 2.0, 4.0), (living.ActualTemperature, living.TargetTemperature, living.NightTemperature, living.HolidayTemperature));
            Assert.Equal((Room.RoomStatus.Heating, Room.CoolingStates.Auto, true, Room.RoomTypes.LivingRoom),
                (living.Status, living.CoolingState, living.ShowCoolingMode, living.RoomType));
            Assert.Equal(Room.RoomStatus.StandBy, rooms["Schlafzimmer"].Status);
            Assert.False(rooms["Küche"].ShowCoolingMode);
            Assert.Equal("Erdgeschoss", rooms["Küche"].FloorName);
        }

        [Fact]
        public async Task RoomsFollowTheSavedOrderWithUnsavedRoomsFirstAndAReloadKeepsTheShownOrder()
        {
            var building = await SignedInBuilding(103);
            var cache = Resolver.Resolve<ICacheProvider>();
            cache.SetRoomsOrder(103, new List<Room> { new Room { RoomId = 10322 }, new Room { RoomId = 10311 } });
            var tab = Resolver.Resolve<SmartCareRoomTabViewModel>();
            tab.Building = building;

            Assert.Equal(new long[] { 10312, 10313, 10321, 10322, 10311 }, (await Load(tab)).Select(a => a.RoomId));

            tab.Rooms.Move(0, 4);
            Assert.Equal(new long[] { 10313, 10321, 10322, 10311, 10312 }, (await Load(tab)).Select(a => a.RoomId));
        }

        [Fact]
        public async Task RoomChangesTheServerRefusesAreNotKept()
        {
            var building = await SignedInBuilding(103);
            var tab = Resolver.Resolve<SmartCareRoomTabViewModel>();
            tab.Building = building;
            // Copies of two rooms, in a building 199 whose rooms and devices the server no longer has.
            var rooms = (await Load(tab)).Take(2).Select((real, i) =>
            {
                var room = new Room { RoomId = 19901 + i, BuildingId = 199, NightTemperature = real.NightTemperature };
                room.Copy(real);
                room.DeviceId += "-gone";
                return room;
            }).ToList();
            Resolver.Resolve<ICacheProvider>().SetRooms(199, rooms);
            var host = CoreFixture.Host;
            async Task Refused(Action change)
            {
                var before = host.Messages.Count;
                change();
                Assert.NotNull(await CoreFixture.WaitFor(() => host.Messages.Count > before ? host : null));
            }

            // A failed load keeps the cached rooms.
            var gone = Resolver.Resolve<SmartCareRoomTabViewModel>();
            gone.Building = new SitesAndBuildings { Id = 199 };
            Assert.Equal(2, (await Load(gone)).Count);

            var room = rooms[0];
            var (target, night, cooling, type) = (room.TargetTemperature, room.NightTemperature, room.CoolingStateValue, room.RoomType);
            var details = Resolver.Resolve<RoomDetailsViewModel>();
            details.SendAppearing(new RoomDetailsViewModel.NavParams { Rooms = new ObservableRangeCollection<Room>(rooms), RoomId = room.RoomId });
            var roomTab = details.GetTabViewModel(0);
            roomTab.IncreaseTemperatureCommand.Execute(null);
            await CoreFixture.WaitFor(() => room.TargetTemperature == target ? room : null);
            await Refused(() => roomTab.TurnOffCoolingCommand.Execute(null));
            await Refused(() => roomTab.SetRoomType(Room.RoomTypes.Garage));

            var change = Resolver.Resolve<SmartComfortChangeTemperatureViewModel>();
            change.Initialize(new SmartComfortChangeTemperatureViewModel.NavParams { Room = room, OnCopyToAll = () => { } });
            change.OnIncreaseTemperature(ReducedTemperatureType.Night);
            await CoreFixture.WaitFor(() => room.NightTemperature == night ? room : null);
            Assert.Equal((target, night, cooling, type), (room.TargetTemperature, room.NightTemperature, room.CoolingStateValue, room.RoomType));

            // Copies to the other room and the edited day are shown as errors once their writes fail.
            await Refused(() => { change.ApplySettingsToAllCommand.Execute(null); TimeProgramTests.Activate("TimeProgramLoopChooserModalPageKey", new List<int> { 0 }); });
            var program = Resolver.Resolve<RoomTimeProgramViewModel>();
            program.Initialize(new RoomTimeProgramViewModel.NavParams { Room = room, OnCopyToAll = () => { } });
            await Refused(() => { program.CopyTimeProgramCommand.Execute(null); TimeProgramTests.Activate("TimeProgramLoopChooserModalPageKey", new List<int> { 0 }); });
            await Refused(() =>
            {
                program.OnTimeProgramTapped(0);
                TimeProgramTests.Activate("EditTimeProgramPageKey", new bool[24]);
                TimeProgramTests.Activate("EditTimeProgramDayChooserPageKey", new List<DayOfWeek> { DayOfWeek.Monday });
                TimeProgramTests.Activate("TimeProgramLoopChooserModalPageKey", new List<int>());
            });
        }

        [Fact]
        public async Task TooColdChangeLocksTheBuildingFor24Hours()
        {
            var building = await SignedInBuilding(101);
            await Resolver.Resolve<IHomeDataFacade>().LoadData(true, CancellationToken.None);
            var tab = Resolver.Resolve<RoomTabViewModel>();
            tab.Building = building;
            var host = CoreFixture.Host;

            // An expired lock lets the change through without a warning.
            Preferences.Set("TemperatureSet_101", DateTime.UtcNow.AddMinutes(-1));
            var before = host.Messages.Count;
            tab.AdjustTemperatureCommand.Execute(null);
            Assert.DoesNotContain(Strings.TemperatureAdjustedMessageWarning, host.Messages.Skip(before));
            var sheet = Resolver.Resolve<ChangeRoomTemperatureViewModel>();
            sheet.Initialize(host.Navigations.Last(a => a.Page == "ChangeRoomTemperatureModalPageKey").Parameter);
            Assert.Equal(2, sheet.Loops.Count);

            // Loops the server no longer has take no change: an error, no success message and no lock.
            var loops = sheet.Loops.ToList();
            sheet.Loops.Clear();
            sheet.Loops.AddRange(CoreFixture.WithDevicesGone(building).HeatingLoops);
            before = host.Messages.Count;
            sheet.OnActivate(new List<float> { 0, 0 });
            Assert.Null(await CoreFixture.WaitFor(() => host.Messages.Skip(before).Contains(Strings.TemperatureAdjustedMessage) ? host : null, 2));
            Assert.NotEqual(before, host.Messages.Count);
            Assert.True(Preferences.Get("TemperatureSet_101", DateTime.MinValue) < DateTime.UtcNow);
            sheet.Loops.Clear();
            sheet.Loops.AddRange(loops);

            sheet.OnActivate(new List<float> { 0, 0 });
            var until = await CoreFixture.WaitFor(() => Preferences.Get("TemperatureSet_101", DateTime.MinValue) is var d && d > DateTime.UtcNow ? (object)d : null);
            Assert.InRange((DateTime)until - DateTime.UtcNow, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));

            before = host.Messages.Count;
            tab.AdjustTemperatureCommand.Execute(null);
            Assert.Contains(Strings.TemperatureAdjustedMessageWarning, host.Messages.Skip(before));
        }
    }
}
