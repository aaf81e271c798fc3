// Stand-in for the service locator the app's ViewModelLocator calls (no served package holds this namespace,
// and MVVM Light Std10's SimpleIoc implements no IServiceLocator): it forwards to SimpleIoc.
// Also one placeholder type for each namespace the code imports but uses nothing from.
using System;
using GalaSoft.MvvmLight.Ioc;

namespace Microsoft.Practices.ServiceLocation
{
    public class ServiceLocator
    {
        private static Func<SimpleIoc> _provider;
        private readonly SimpleIoc _container;
        private ServiceLocator(SimpleIoc container) { _container = container; }

        public static ServiceLocator Current { get { return new ServiceLocator(_provider()); } }

        public static void SetLocatorProvider(Func<SimpleIoc> provider) { _provider = provider; }

        public T GetInstance<T>() { return _container.GetInstance<T>(); }
    }
}

namespace System.Windows.Ink { public class InkPlaceholder { } }
namespace System.Windows.Documents { public class DocumentsPlaceholder { } }
namespace System.Windows.Media.Animation { public class AnimationPlaceholder { } }
namespace Microsoft.Phone.Marketplace { public class MarketplacePlaceholder { } }
namespace Microsoft.Phone.Info { public class InfoPlaceholder { } }
namespace System.Device.Location { public class LocationPlaceholder { } }
namespace Microsoft.Phone { public class PhonePlaceholder { } }
