using System;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// Loads a news article, then the display template named by the article; the view is told to
    /// render only once both have arrived.
    /// </summary>
    public class NewsViewModel : GeneralViewModel
    {
        private UrlContentService _templateService;
        private NewsDetailService _newsSerive;

        public Action LoadingAction { get; set; }
        public Action FailAction { get; set; }

        public string NewsTemplate { get; set; }
        public NewsDetail NewsContent { get; set; }

        public void LoadNewsContent(int newsID)
        {
            _newsSerive = new NewsDetailService(newsID)
            {
                UpdateDataAction = UpdateContent,
                UpdateErrorAction = ExecuteFail
            };
            _newsSerive.LoadData();
        }

        private void UpdateContent(List<NewsDetail> obj)
        {
            if (obj == null || obj.Count == 0)
            {
                ExecuteFail(null);
                return;
            }
            NewsContent = obj[0];

            // The template can only be fetched after the article arrives, because its address
            // comes from the article's Template field.
            LoadTemplate(NewsContent.Template);
        }

        private void LoadTemplate(string tempUrl)
        {
            _templateService = new UrlContentService(tempUrl, true)
            {
                UpdateDataAction = UpdateTemplate,
                UpdateErrorAction = ExecuteFail
            };
            _templateService.LoadData();
            
        }

        private void UpdateTemplate(List<string> obj)
        {                                   
            // An empty template result is reported through FailAction, the same as an empty
            // article result.
            if (obj == null || obj.Count == 0)
            {
                ExecuteFail(null);
                return;
            }
            NewsTemplate = obj[0];
            // LoadingAction runs only after both NewsContent and NewsTemplate are set, so the view
            // can render without null checks.
            ExecuteLoading();
        }

        private void ExecuteLoading()
        {
            if (LoadingAction != null)
            {
                LoadingAction();
            }
        }

        private void ExecuteFail(object obj)
        {
            if (FailAction != null)
            {
                FailAction();
            }
        }    
         
    }



}
