using System.Collections.Generic;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using System.Windows;

namespace QiCheBaoJia.ViewModel
{
    public sealed class DealerNewsViewModel : TorneFen.Phone.GeneralViewModel
    {
        #region Fields

        private UrlContentService _newsService;
        private readonly UrlContentService _templateService;

        #endregion

        #region Constructor

        public DealerNewsViewModel()
        {
            // The template is loaded once per view model; if loading fails or returns nothing,
            // NewsTemplate stays null, and a failed load is reported through FailAction.
            _templateService = new UrlContentService(TorneFen.Phone.Feed.Dealer.NewsTemplate) { UpdateDataAction = UpdateTemplate, UpdateErrorAction = ExecuteFail };
            _templateService.LoadData();
        }

        private void UpdateTemplate(List<string> obj)
        {
            if (obj == null || obj.Count == 0)
                return;

            // Set on the UI thread like the body; a body that arrived first is shown now.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NewsTemplate = obj[0];
                if (NewsContent != null) ExecuteLoading();
            });
        }
        #endregion

        #region Properties

        public string NewsTemplate { get; set; }

        public string NewsContent { get; set; }

        public System.Action LoadingAction { get; set; }

        public System.Action FailAction { get; set; }

        public int NewsID { get; set; }

        public bool IsFirst { get; set; }

        #endregion

        #region Methods

        public void LoadNewsContent(int newsID)
        {
            NewsID = newsID;
            IsFirst = true;
            _newsService = new UrlContentService(TorneFen.Phone.Feed.Dealer.NewsDetail(newsID).BaseUrl) { UpdateDataAction = UpdateContent, UpdateErrorAction = ExecuteFail, EmptyContent = EmptyNewsCallback };
            _newsService.LoadData();
        }

        private void EmptyNewsCallback()
        {
            var service = new DealerPromotionDetailService(NewsID) { UpdateDataAction = FillupPromotionNews, UpdateErrorAction = ExecuteFail };
            service.LoadData();
        }

        private void FillupPromotionNews(List<DealerPromotionDetail> obj)
        {
            var content = new List<string>();
            if (!obj.IsEmpty() && !string.IsNullOrEmpty(obj[0].Content))
            {
                // Content and SaleTime are joined with no separator inside one paragraph.
                content.Add("<p>" + obj[0].Content + obj[0].SaleTime + "</p>");
            }
            // An empty result is still passed on, so UpdateContent reports it through FailAction
            // instead of leaving the page waiting.
            UpdateContent(content);
        }

        private void UpdateContent(List<string> obj)
        {
            // Null or empty content is routed to the fail callback. Content is set on the UI
            // thread before LoadingAction runs, so the action can read NewsContent; until the
            // template arrives, UpdateTemplate runs it instead.
            if (obj == null || obj.Count == 0)
            {
                ExecuteFail(null);
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NewsContent = obj[0];
                if (NewsTemplate != null) ExecuteLoading();
            });
        }

        private void ExecuteLoading()
        {
            if (LoadingAction != null) LoadingAction();
        }

        private void ExecuteFail(object obj)
        {
            if (FailAction != null) FailAction();
        }

        #endregion
    }
}
