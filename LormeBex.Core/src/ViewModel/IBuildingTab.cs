/*
 * Gives a tab a settable SitesAndBuildings building.
 */
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.ViewModel;
public interface IBuildingTab
{
     SitesAndBuildings Building { get; set; }
}
