/*
 * Sets the product and channel in AppConfig, builds the TransitionFrame that becomes the root
 * frame, and prepares shared state before the first page loads: the dispatcher helper, the root
 * frame handed to GeneralViewModel, and the local database. Lifecycle events report launching and
 * activation to UmengAnalytics with the app key. Closing runs ViewModelLocator.Cleanup, and
 * navigation failures and unhandled exceptions are reported to the same service. The frame becomes
 * the RootVisual only after its first navigation completes. Pages call OnPageStart and OnPageEnd
 * in pairs to time each page view.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Navigation;
using System.Diagnostics;
using TorneFen.Phone;
using System.Reflection;
using Microsoft.Phone.Info;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone.Data;

using GalaSoft.MvvmLight.Threading;

using UmengSDK;//友盟

namespace QiCheBaoJia
{
    public partial class App : Application
    {
        static App()
        {
            // The static constructor runs before any App instance exists, so these values are
            // already set when Application_Launching reads the channel.
            AppConfig.CurrentProduct = TorneFen.Phone.Feed.Product.QCBJ_WP;
            AppConfig.CurrentChannel = "cyterio";
        }
        public static Version GetVersion()
        {
            // Stays null when the version lookup throws, so callers must handle a null result.
            Version version = null;
            try
            {
                version = Assembly.GetExecutingAssembly().GetCurrentVersion();
            }
            catch (Exception)
            {

            }
            return version;
        }
        //友盟统计AppKey
        public const string UmengAppKey = "YOUR_UMENG_APP_KEY";

        public PhoneApplicationFrame RootFrame { get; private set; }

        //记录页面展示开始
        public static void OnPageStart(PageView page)
        {
            // The page is identified by its PageView name, so the start and end calls for one page
            // must pass the same value.
            UmengAnalytics.onPageStart(page.ToString());
        }
        //记录页面展示结束
        public static void OnPageEnd(PageView page)
        {
            UmengAnalytics.onPageEnd(page.ToString());
        }

        private void InitializeData()
        {
            DispatcherHelper.Initialize();//调用此方法才能通过viewmodellocator.cs类找到DispatcherHelper,构造函数才能成功。
            // RootFrame is assigned in InitializePhoneApplication, which the constructor calls
            // before this method; in the reverse order GeneralViewModel would get a null frame.
            GeneralViewModel.RootFrame = RootFrame;
            DataStore.InitialDB();
        }

        public App()
        {
            UnhandledException += Application_UnhandledException;

            InitializeComponent();
            InitializePhoneApplication();

            // The frame-rate counter and disabled idle detection, which keeps the screen from
            // locking, apply only while a debugger is attached.
            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
            InitializeData();
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // A null or empty channel falls back to the call that takes only the app key.
            if (string.IsNullOrEmpty(AppConfig.CurrentChannel))
            {
                UmengAnalytics.onLaunching(UmengAppKey);  //启动应用
            }
            else
            {
                UmengAnalytics.onLaunching(UmengAppKey, AppConfig.CurrentChannel);   //启动应用
            }
        }
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            UmengAnalytics.onActivated(UmengAppKey);    // 应用返回状态
        }
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            UmengAnalytics.reportError(e.Exception);
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            UmengAnalytics.reportError(e.ExceptionObject);

            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Guards InitializePhoneApplication so that a second call neither creates another frame
        /// nor subscribes the handlers twice.
        /// </summary>
        private bool _phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {

            if (_phoneApplicationInitialized)
                return;

            RootFrame = new TransitionFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            _phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // The root visual is set here, once the first page has navigated in, rather than in
            // the constructor.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Detaching keeps later navigations from running this handler again.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
