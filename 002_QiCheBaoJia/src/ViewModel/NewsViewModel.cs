/*
 * Loads one news item in two chained requests: the detail service returns the article, and its
 * Template field gives a URL whose content is fetched next. LoadingAction runs only once both have
 * arrived. An error or an empty reply at either stage ends the chain through FailAction. Callers
 * set both actions before calling LoadNewsContent, since they are read only when a reply comes
 * back.
 */
using System;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;

namespace QiCheBaoJia.ViewModel
{
    public class NewsViewModel : GeneralViewModel
    {
        private UrlContentService _templateService;
        private NewsDetailService _newsService;

        public Action LoadingAction { get; set; }
        public Action FailAction { get; set; }

        public string NewsTemplate { get; set; }
        public NewsDetail NewsContent { get; set; }

        public void LoadNewsContent(int newsID)
        {
            _newsService = new NewsDetailService(newsID)
            {
                UpdateDataAction = UpdateContent,
                UpdateErrorAction = ExecuteFail
            };
            _newsService.LoadData();
        }

        private void UpdateContent(List<NewsDetail> list)
        {
            if (list == null || list.Count == 0)
            {
                ExecuteFail(null);
                return;
            }
            // Only the first item is used, and its Template must hold the URL for the second
            // stage.
            NewsContent = list[0];

            LoadTemplate(NewsContent.Template);
        }

        private void LoadTemplate(string templateUrl)
        {
            _templateService = new UrlContentService(templateUrl, true)
            {
                UpdateDataAction = UpdateTemplate,
                UpdateErrorAction = ExecuteFail
            };
            _templateService.LoadData();
            
        }

        private void UpdateTemplate(List<string> list)
        {                                   
            if (list == null || list.Count == 0)
            {
                ExecuteFail(null);
                return;
            }
            // NewsContent was set at the first stage, so both NewsTemplate and NewsContent are
            // filled by the time LoadingAction runs.
            NewsTemplate = list[0];
            ExecuteLoading();
        }

        private void ExecuteLoading()
        {
            if (LoadingAction != null)
            {
                LoadingAction();
            }
        }

        /// <summary>
        /// Takes an object only so it fits UpdateErrorAction; the argument is ignored, and the
        /// empty-reply checks pass null.
        /// </summary>
        private void ExecuteFail(object obj)
        {
            if (FailAction != null)
            {
                FailAction();
            }
        }    
         
    }



}
