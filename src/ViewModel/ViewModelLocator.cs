using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
namespace WelriTro.X.Common.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
           // Must run before any GetInstance call, or ServiceLocator.Current has no provider.
           ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default); 

            // Registered types are built on first request and the same instance is returned after
            // that.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<AboutViewModel>();
            // IChannelsService resolves to ChannelsService, so view models asking for the
            // interface receive it.
            SimpleIoc.Default.Register<Interfaces.IChannelsService, Service.ChannelsService>();
        }

        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public AboutViewModel About
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AboutViewModel>();
            }
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
