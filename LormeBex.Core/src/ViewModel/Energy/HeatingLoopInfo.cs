/*
 * Holds display values for one heating loop of a building; although it derives from ViewModelBase,
 * its plain auto-properties raise no change notifications.
 */
using GalaSoft.MvvmLight;
using LormeBex.Core.Model;

namespace LormeBex.Core.ViewModel.Energy
{
    public class HeatingLoopInfo : ViewModelBase
    {
        public string Name { get; set; }

        public string ReturnTemperature { get; set; }

        public string OutsideTemperature { get; set; }

        public string WarmWaterTemperature { get; set; }

        public int BuildingId { get; set; }

        public DeviceStatus Status { get; set; }
    }
}
