/*
 * Registers the app's view models with MVVM Light's SimpleIoc container and exposes each one
 * through a read-only property that resolves it via the common ServiceLocator. The constructor
 * first points ServiceLocator at SimpleIoc.Default, then registers the types; every getter read
 * asks the container again, and SimpleIoc by default returns one shared instance per type, so a
 * view model keeps its state across visits to its page. Each of the 21 registered types has one
 * getter.
 */
using Microsoft.Practices.ServiceLocation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

namespace QiCheBaoJia.ViewModel
{

    /// <summary>
    /// This class contains references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {

        /// <summary>
        /// 初始化ViewModelLocator类的新实例
        /// </summary>
        public ViewModelLocator()
        {
            // Must run before any getter, because every property resolves through
            // ServiceLocator.Current.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // The flag is an instance field starting false, so every newly created locator runs
            // RegisterViewModel against the same static SimpleIoc.Default container.
            if (_initialViewModelList == false) RegisterViewModel();
        }

        #region private field
        /// <summary>
        /// Set at the start of RegisterViewModel; being per instance, it only guards repeat calls
        /// on the same locator object.
        /// </summary>
        private bool _initialViewModelList = false;
        #endregion

        #region register viewmodel
        /// <summary>
        /// Registration only records the types; the container builds each instance lazily on its
        /// first request from a getter.
        /// </summary>
        private void RegisterViewModel()
        {
            _initialViewModelList = true;

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<CityViewModel>();
            SimpleIoc.Default.Register<SearchViewModel>();
            SimpleIoc.Default.Register<SerialListViewModel>();
            SimpleIoc.Default.Register<MasterListViewModel>();
            SimpleIoc.Default.Register<SerialDetailViewModel>();
            SimpleIoc.Default.Register<CarDetailViewModel>();
            SimpleIoc.Default.Register<CarListViewModel>();
            SimpleIoc.Default.Register<DealerPromotionViewModel>();
            SimpleIoc.Default.Register<DealerViewModel>();
            SimpleIoc.Default.Register<DealerOrderViewModel>();
            SimpleIoc.Default.Register<ReviewListViewModel>();
            SimpleIoc.Default.Register<CarCalculationViewModel>();
            SimpleIoc.Default.Register<PhotoListViewModel>();
            SimpleIoc.Default.Register<NewCarNewsListViewModel>();
            SimpleIoc.Default.Register<CarCompareViewMode>();
            SimpleIoc.Default.Register<CarNumberViewModel>();
            SimpleIoc.Default.Register<CarNumberAddViewModel>();
            SimpleIoc.Default.Register<CarNumberEditViewModel>();
            SimpleIoc.Default.Register<FavoriteViewModel>();
            SimpleIoc.Default.Register<FeedbackViewModel>();
        }

        #endregion

        #region CarList

        public CarListViewModel CarListView
        {
            get
            {
                // Each read goes to the container, which hands back the same CarListViewModel
                // every time, so values set during one visit remain for the next.
                return ServiceLocator.Current.GetInstance<CarListViewModel>();
            }
        }

        #endregion


        #region DealsOrder

        public DealerOrderViewModel DealerOrderView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DealerOrderViewModel>();
            }
        }

        #endregion

        #region CarCalculation
        public CarCalculationViewModel CarCalculationView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CarCalculationViewModel>();
            }
        }
        #endregion

        #region CarCompare
        public CarCompareViewMode CarCompareView
        {
            get
            {
                // Resolves the type registered as CarCompareViewMode; any type a getter asks for
                // must appear in RegisterViewModel for the container to build it.
                return ServiceLocator.Current.GetInstance<CarCompareViewMode>();
            }
        }
        #endregion

        #region CarDetail

        public CarDetailViewModel CarDetailView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CarDetailViewModel>();
            }
        }

        #endregion


        #region PhotoList

        public PhotoListViewModel PhotoListView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PhotoListViewModel>();
            }
        }

        #endregion


        #region dealer

        public DealerViewModel DealerView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DealerViewModel>();
            }
        }

        #endregion

        #region reviewlist

        public ReviewListViewModel ReviewListView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ReviewListViewModel>();
            }
        }

        #endregion


        #region dealerpromotion


        /// <summary>
        /// Unlike the other getters this name has no View suffix, so bindings must use
        /// DealerPromotion as written.
        /// </summary>
        public DealerPromotionViewModel DealerPromotion
        {
            get { return ServiceLocator.Current.GetInstance<DealerPromotionViewModel>(); }
        }

        #endregion


        #region main view

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        #endregion

        #region master list


        public MasterListViewModel MasterList
        {
            get { return ServiceLocator.Current.GetInstance<MasterListViewModel>(); }
        }

        #endregion

        #region serial list

        /// <summary>
        /// The shared instance returned here is why SerialListViewModel still holds MasterID on a
        /// later visit and can skip reloading the same brand.
        /// </summary>
        public SerialListViewModel SerialList
        {
            get { return ServiceLocator.Current.GetInstance<SerialListViewModel>(); }
        }

        #endregion

        #region serial detail

        public SerialDetailViewModel SerialDetail
        {
            get { return ServiceLocator.Current.GetInstance<SerialDetailViewModel>(); }
        }

        #endregion

        #region search

        public SearchViewModel Search
        {
            get { return ServiceLocator.Current.GetInstance<SearchViewModel>(); }
        }

        #endregion

        #region city

        public CityViewModel CityView
        {
            get { return ServiceLocator.Current.GetInstance<CityViewModel>(); }
        }

        #endregion

        #region new car news list view

        public NewCarNewsListViewModel NewCarNewsListView
        {
            get { return ServiceLocator.Current.GetInstance<NewCarNewsListViewModel>(); }
        }

        #endregion

        #region CarNumberView

        public CarNumberViewModel CarNumberView
        {
            get { return ServiceLocator.Current.GetInstance<CarNumberViewModel>(); }
        }

        #endregion

        #region CarNumberAddView
        public CarNumberAddViewModel CarNumberAddView
        {
            get { return ServiceLocator.Current.GetInstance<CarNumberAddViewModel>(); }
        }
        #endregion

        #region CarNumberEditView
        public CarNumberEditViewModel CarNumberEditView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CarNumberEditViewModel>();
            }
        }
        #endregion

        #region FavoriteView
        public FavoriteViewModel FavoriteView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FavoriteViewModel>();
            }
        }
        #endregion

        #region FeedbackView
        public FeedbackViewModel FeedbackView
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FeedbackViewModel>();
            }
        }
        #endregion


        /// <summary>
        /// Static and empty: it touches no view model and removes nothing from the container.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
