/*
 * Takes the feedback text typed on the page and submits it, together with the current product,
 * through a FeedbackService when AddFeedbackCommand runs. Text shorter than two characters is
 * turned back with a toast before any request is made. The service's result callback runs its work
 * on the UI dispatcher, clears IsLoading and shows a toast. Only a first result with status "2"
 * clears Content and goes back, and it does so from the toast's completion handler. Errors go to
 * the shared UpdatePageFailed handler.
 */
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using System;
using System.Windows;
using Coding4Fun.Toolkit.Controls;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace QiCheBaoJia.ViewModel
{
    public class FeedbackViewModel : GeneralViewModel
    {
        private string _content;
        public FeedbackViewModel()
        {
            _content = string.Empty;
            this.AddFeedbackCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => AddToFeedback());
        }

        public GalaSoft.MvvmLight.Command.RelayCommand AddFeedbackCommand { get; private set; }

        private void AddToFeedback()
        {
            // IsNullOrEmpty also keeps the Length check away from null; a one-character entry such
            // as "a" is rejected the same as empty text.
            if (string.IsNullOrEmpty(this.Content) || this.Content.Length < 2)
            {
                this.ShowToastPrompt("请输入要反馈的内容!");
                return;
            }
            this.IsLoading = true;
            // A new service is built for each submission; IsLoading stays true until
            // FeedbackResult or the error handler runs.
            var service = new FeedbackService(AppConfig.CurrentProduct, this.Content)
            {
                UpdateDataAction = FeedbackResult,
                UpdateErrorAction = this.UpdatePageFailed
            };
            service.LoadData();
        }

        private void FeedbackResult(List<DefaultResult> list)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => 
            {
                this.IsLoading = false;
                string message;
                // This stays null on every failure path, so closing the toast then does nothing
                // more.
                Action completedEvent = null;
                if (list.IsEmpty())
                {
                    message = "反馈失败，请稍后再试！";
                }
                else
                {
                    // Only the first result is read. Status "2" counts as success, and any other
                    // status shows the server's own Message.
                    if (list[0].Status == "2")
                    {
                        message = "感谢您的反馈意见";
                        completedEvent = delegate() 
                        {
                            this.Content = string.Empty;
                            base.GoBack(0);
                        };
                    }
                    else
                    {
                        message = list[0].Message;
                    }
                }
                // completedEvent is run only from the toast's completion callback, so Content is
                // cleared and the page goes back only after the toast has finished.
                base.ShowToastPrompt(message, string.Empty, null, delegate(object s, PopUpEventArgs<string, PopUpResult> e) 
                {
                    if (completedEvent != null)
                        completedEvent();
                });
            });
        }


        public string Content
        {
            get { return _content; }
            set 
            { 
                _content = value;
                RaisePropertyChanged("Content");
            }
        }
    }
}
