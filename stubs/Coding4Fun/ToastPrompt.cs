// Stand-in for the Coding4Fun toolkit's ToastPrompt: shows its text on the phone stand-in's screen and closes
// itself right after (Completed comes on the UI queue); the phone stand-in can tap the toast that shows.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using PhoneStub;

namespace Coding4Fun.Toolkit.Controls
{
    public enum PopUpResult { Ok, Cancelled, NoResponse, UserDismissed }

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public T Result { get; set; }
        public TPopUpResult PopUpResult { get; set; }
        public Exception Error { get; set; }
    }

    public class ToastPrompt : ContentControl
    {
        /// <summary>Stand-in: the toast on the screen now, if any.</summary>
        public static ToastPrompt Showing { get; private set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public ImageSource ImageSource { get; set; }
        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        public void Show()
        {
            Showing = this;
            Screen.Show("toast: " + (string.IsNullOrEmpty(Title) ? "" : Title + ": ") + Message);
            Dispatcher.BeginInvoke(() =>
            {
                if (Completed != null) Completed(this, new PopUpEventArgs<string, PopUpResult> { PopUpResult = PopUpResult.NoResponse });
            });
        }

        public void Hide()
        {
            if (Showing == this) Showing = null;
        }
    }
}
