/*
 * Gives a tab view model a nullable parent view model of any type.
 */
namespace LormeBex.Core.ViewModel;


public interface IBuildingTabViewModel
{
    object? ParentViewModel { get; set; }
}
