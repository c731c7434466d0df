/*
 * Holds a notification service and a user repository passed in by the constructor, next to the
 * navigation and overlay services kept by MTBaseViewModel. Init adds nothing to the base
 * behaviour, so initialising this model only logs through the base class.
 */
using LormeBex.Core.Repository;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel
{
    public class LandingViewModel : MTBaseViewModel
    {
        #region fields

        private readonly INotificationsService _notificationsService;
        private readonly IUserRepository _userRepository;

        #endregion
        
        #region constructors

        public LandingViewModel(IMTNavigationService navService, IHudService hudService, INotificationsService notificationsService, 
            IUserRepository userRepository) 
            : base(navService, hudService)
        {
            _userRepository = userRepository;
            _notificationsService = notificationsService;
        }
        
        #endregion
        
        #region overrides
        
        protected override void Init()
        {
            base.Init();
        }
        
        #endregion
    }
}
