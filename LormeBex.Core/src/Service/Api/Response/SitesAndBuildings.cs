/*
 * Binds a site or building from the API together with its devices, and acts as a bindable tab item
 * through ViewModelBase. The device views (heating loops, heaters, rooms, SmartGuards and
 * SmartComforts) filter Devices again on each read and return new lists. Equality uses Id and both
 * names, and Copy refreshes an existing instance in place from another one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using LormeBex.Core.Common;

using GalaSoft.MvvmLight;
using LormeBex.Core.Model;
using System;

namespace LormeBex.Core.Service.Api.Response
{
    public class SitesAndBuildings : ViewModelBase, IEquatable<SitesAndBuildings>,ITabItem
    { 
        private string _name;

        [JsonPropertyName("isOwner")]
        public bool IsOwner { get; set; }
        [JsonPropertyName("devices")]
        public List<Device> Devices { get; set; }
        [JsonPropertyName("id")]
        public int Id { get; set; }
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }
        [JsonPropertyName("description")]
        public string Description { get; set; }
        [JsonPropertyName("hasError")]
        public bool HasError { get; set; }
        [JsonPropertyName("friendlyName")]
        public string FriendlyName { get; set; }

        public string Name
        {
            // Computed on first read from FriendlyName, or from DisplayName when NullIfEmpty turns
            // FriendlyName into null, and then cached. Later changes to either name do not reach
            // Name unless Name itself is set.
            get => _name ?? (_name = FriendlyName.NullIfEmpty() ?? DisplayName);
            // Set raises PropertyChanged only when the value differs.
            set => Set(ref _name, value);
        }

        public bool HasContract { get; set; }
        public bool IsLegacySmartGuardDevice => Devices?.Any(a => a.IsLegacySmartGuardDevice) == true;

        public bool HasSmartComfort => SmartComforts?.Any() == true;
        public bool HasSmartGuard => SmartGuards?.Any() == true;

        [JsonIgnore]
        public Device ParentDevice
        {
            // First device in list order; null when the list is empty.
            get => Devices.FirstOrDefault();
        }

        [JsonIgnore]
        public List<Device> HeatingLoops
        {
            // Loops that IsInactive marks (HeatingLoopIsActive of "0") are left out.
            get => Devices.Where(a => a.IsHeatingLoop).Where(loop => loop.IsInactive == false).ToList();
        }

        [JsonIgnore]
        public List<Device> Heaters => Devices.Where(a => a.IsHeater).ToList();

        [JsonIgnore]
        public List<Device> SmartComforts  => Devices?.Where(a => a.IsSmartComfort).ToList();

        [JsonIgnore]
        public List<Device> Rooms => Devices?.Where(a => a.IsRoomSensor).ToList();

        [JsonIgnore]
        public List<Device> SmartGuards => Devices?.Where(a => a.IsSmartGuard).ToList();

        [JsonIgnore]
        public IEnumerable<Device> HeatingLoopsAndRooms => Devices?.Where(a => a.IsRoomSensor || (a.IsHeatingLoop && a.IsInactive == false)).ToList();

        /// <summary>
        /// True when SmartGuards exist, no SmartComfort does, and at least one active heating loop
        /// is present.
        /// </summary>
        [JsonIgnore]
        public bool IsSmartGuardOnlyWithHeatingLoops => HasSmartGuard && !HasSmartComfort && HeatingLoops.Count > 0;


        [JsonIgnore]
        public bool HasWarning  { get; set; }


        public bool Equals(SitesAndBuildings other)
        {
            if (other == null)
                return false;

            return Id == other.Id
                && FriendlyName == other.FriendlyName
                && DisplayName == other.DisplayName;

        }

        public override bool Equals(object obj)
        {
            if (!(obj is SitesAndBuildings item))
                return false;

            return Equals(item);
        }

        public override int GetHashCode()
        {
            // Hashes Id alone, which agrees with Equals because equal instances share an Id.
            return Id.GetHashCode();
        }

        public void Copy(SitesAndBuildings other)
        {
            // Copies every bound field except Id. The Devices list is shared by reference, and
            // reading other.Name fixes its cached value before the assignment notifies listeners.
            DisplayName = other.DisplayName;
            FriendlyName = other.FriendlyName;
            Name = other.Name;
            IsOwner = other.IsOwner;
            Devices = other.Devices;
            Description = other.Description;
            HasError = other.HasError;
            HasWarning = other.HasWarning;
            HasContract = other.HasContract;

        }
    }


}
