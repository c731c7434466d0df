/*
 * Loads data as a list of untyped objects, where clearCache and a cancellation token steer the
 * load. It also sends holiday-plan dates for a building and its paired building, and an
 * operating-mode action for one heating loop.
 */
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.UI;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LormeBex.Core.ViewModel;

public interface IHomeDataFacade
{
    Task<List<object>> LoadData(bool clearCache, CancellationToken cancellationToken);

    Task<Result> SetHolidayPlanDates(BuildingDataItem building, BuildingDataItem pairedBuilding, string startDate, string endDate);
    Task SendOperatingModeAction(int buildingId, BuildingDataItem.HeatingLoopItem loop, OperatingMode operatingMode, string startDate, string endDate);
}
