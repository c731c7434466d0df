/*
 * Energy page with one tab per EnergyTabFragment, each built for the tab view model at its
 * position. It passes a language change on to its tabs.
 */
using AndroidX.Fragment.App;
using com.lorvebex.dradedor.Pages.Landing.Energy;
using LormeBex.Core.ViewModel.Energy;

namespace com.lorvebex.dradedor.Pages.Energy
{
    /// <summary>
    /// Energy page with tabs, one EnergyTabFragment for each building's tab view model.
    /// </summary>
    public class EnergyFragment : Landing.BaseTabFragment<EnergyViewModel>, ILocalizable
    {
        #region Constructors

        public EnergyFragment() : base(Resource.Layout.energy_layout)
        {
        }

        #endregion

        #region ILocalizable implementation

        public void Localize()
        {
            // Nothing to localize until the pager has a TabPagerAdapter, or if it holds another
            // adapter.
            if (!(viewPager2.Adapter is TabPagerAdapter pager))
            {
                return;
            }

            foreach (var pair in pager.Fragments)
            {
                // Fragments whose view is not created yet are skipped, since there are no views to
                // update.
                if (pair.Value is BaseFragment fragment && fragment.IsViewCreated &&
                    fragment is ILocalizable localizableFragment)
                {
                    localizableFragment.Localize();
                }
            }
        }

        #endregion

        #region Protected methods

        protected override Fragment CreateFragment(int position)
        {
            // A fragment is created for each position the pager requests. GetTabViewModel maps
            // that position to the tab's view model.
            return new EnergyTabFragment(ViewModel.GetTabViewModel(position));
        }

        #endregion
    }
}
