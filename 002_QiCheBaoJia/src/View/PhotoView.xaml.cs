/*
 * Full-screen photo gallery that pages through a caller's photos in a pivot with PageSize slots. A
 * caller sets the static DefaultData and passes the start position in the query string.
 * InitialPhotoList copies the photos into ViewData, and BindPhotoList fills the Items window that
 * the pivot is bound to. When there are more photos than slots, the window wraps, and a swipe
 * across the pivot's seam rebuilds it forwards or backwards around PhotoIndex. Gestures pan, zoom
 * and rotate the shown image through one shared CompositeTransform, and the save command downloads
 * the photo into the media library.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using Coding4Fun.Toolkit.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;

namespace QiCheBaoJia.View
{
    public partial class PhotoView : PhoneApplicationPage
    {
        /// <summary>
        /// Selected事件是否忽略
        /// </summary>
        private bool _ignoreSelectedEvent;
        /// <summary>
        /// 当前图片是否可以拖动
        /// </summary>
        private bool _allowDrag;
        /// <summary>
        /// 初始角度
        /// </summary>
        private double _initialAngle;
        /// <summary>
        /// 初始伸缩比例
        /// </summary>
        private double _initialScale;

        /// <summary>
        /// The toast now on screen, kept so that a newer save message can hide it first.
        /// </summary>
        private ToastPrompt _prompt;

        /// <summary>
        /// Must be set before navigating here; it is read on each forward arrival and cleared on
        /// leaving.
        /// </summary>
        public static List<PhotoList> DefaultData { get; set; }

        /// <summary>
        /// Per-page copies of the photos, carrying their slot label and final image URL.
        /// </summary>
        public List<PhotoList> ViewData { get; set; }

        /// <summary>
        /// The pivot's window of at most PageSize photos; once full, its slots are overwritten in
        /// place rather than the collection being replaced.
        /// </summary>
        public ObservableCollection<PhotoList> Items { get; set; }

        /// <summary>
        /// 用于图片的伸缩
        /// </summary>
        public CompositeTransform ImageTransform { get; set; }

        /// <summary>
        /// Position of the current photo; a wrapping window starts here.
        /// </summary>
        public int PhotoIndex { get; set; }

        public int PhotoCount { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// Pivot slot selected before the latest change, used to spot a swipe across the seam
        /// between the last and first slot.
        /// </summary>
        public int LastSelectedIndex { get; set; }

        /// <summary>
        /// True when PhotoCount exceeds PageSize, so the window must wrap around the list.
        /// </summary>
        public bool HasMore { get; set; }

        public PhotoView()
        {
            InitializeComponent();
            // PageSize sets both the number of slots filled and the seam checks in
            // pivotList_SelectionChanged.
            PageSize = 7;
            PhotoIndex = 0;
            PhotoCount = 0;
            LastSelectedIndex = 0;
            Items = new ObservableCollection<PhotoList>();
            pivotList.SelectionChanged += pivotList_SelectionChanged;
            InitialTransform();
            // The page is its own DataContext, so XAML binds straight to Items and the other
            // properties.
            DataContext = this;
        }

        private void InitialPhotoList(List<PhotoList> list)
        {
            PhotoCount = list.IsEmpty() ? 0 : list.Count;
            if (ViewData == null)
                ViewData = new List<PhotoList>();
            else
                ViewData.Clear();
            for (var i = 0; i < PhotoCount; i++)
            {
                // Each photo is a Clone() result, so the label and URL changes below are made on
                // those rather than on the items passed in; with 12 photos, the fifth gets the
                // label "5/12".
                var photo = list[i].Clone();
                photo.Name = string.Format("{0:N0}/{1:N0}", i + 1, PhotoCount);
                // ImageUrl is a format string whose {0} slot gets 4 when
                // AppConfig.LoadSmallPicture is on and the network is not Wi-Fi, otherwise 14.
                if (AppConfig.LoadSmallPicture && !AppConfig.IsWiFiNetwork())
                {
                    photo.ImageUrl = string.Format(photo.ImageUrl,
                        4
                        );
                }
                else
                {
                    photo.ImageUrl = string.Format(photo.ImageUrl,
                        14
                        );
                }
                ViewData.Add(photo);
            }

            // With 7 slots, 8 or more photos turn on wrapping; a count of 0 also hides the
            // application bar.
            HasMore = PhotoCount > PageSize;
            this.ApplicationBar.IsVisible = PhotoCount > 0;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.OnPageStart(PageView.PhotoView);
            // Coming back (e.g. from the photo picker) keeps the gallery already built, since
            // DefaultData was cleared on leaving.
            if (e.NavigationMode == NavigationMode.Back) return;
            InitialPhotoList(DefaultData);
            // The query string's ID is the start position, read after InitialPhotoList so that
            // BindPhotoList sees both.
            PhotoIndex = NavigationContext.QueryString.Get(Fields.ID).AsInt();
            BindPhotoList();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.OnPageEnd(PageView.PhotoView);
            // Clearing the static list means each forward visit needs fresh DefaultData from its
            // caller.
            DefaultData = null;
        }

        private void BindPhotoList(bool? isRight = null)
        {
            // With wrapping, the window starts at the current photo, so slot 0 shows it; without
            // wrapping, it starts at the first photo.
            var startIndex = HasMore ? PhotoIndex : 0;
            if (isRight != null && !isRight.Value)
            {
                // Going back, the window starts PageSize photos earlier and wraps below 0: with 10
                // photos and PhotoIndex 2, startIndex is 2-7=-5, then 10-5=5, so the slots hold
                // photos 5 to 9, then 0 and 1.
                startIndex -= PageSize;
                if (startIndex < 0) startIndex = PhotoCount + startIndex;
            }
            // Swapping items would raise SelectionChanged; the flag makes the handler ignore those
            // events while the window is rebuilt.
            _ignoreSelectedEvent = true;
            for (int i = 0; i < PageSize; i++)
            {
                int j = i + startIndex;
                PhotoList item = null;
                if (j < PhotoCount)
                {
                    item = ViewData[j];
                }
                else
                {
                    if (!HasMore) break;
                    // Past the end the window wraps to the list's start: with 10 photos and
                    // startIndex 5, the last two slots take photos 0 and 1.
                    item = ViewData[j - PhotoCount];
                }

                // Once the window is full, its slots are overwritten in place; until then, as on
                // the first bind, items are appended.
                if (Items.Count == PageSize)
                {
                    Items[i] = item;
                }
                else
                {
                    Items.Add(item);
                }
            }
            _ignoreSelectedEvent = false;
            // Without wrapping the window is the whole list, so the start photo is shown by
            // selecting its slot; this runs after the flag is cleared, so the selection handler
            // runs as well.
            if (!HasMore && PhotoIndex > 0 && PhotoIndex < pivotList.Items.Count)
            {
                pivotList.SelectedIndex = PhotoIndex;
            }
            if (proBar.Visibility == Visibility.Visible)
                proBar.Visibility = Visibility.Collapsed;
        }

        void pivotList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ignoreSelectedEvent) return;
            // The work is queued on the dispatcher, so it runs after the selection change has
            // finished.
            Dispatcher.BeginInvoke(() =>
            {
                // Every slot change resets and detaches the zoom transform, so the next gesture
                // binds a fresh one to the newly shown image.
                InitialTransform();
                var isEnd = false;
                var isRight = true;
                int index = pivotList.SelectedIndex;
                //如果是滚动，且从PageSize-1->0则往前取值
                if (LastSelectedIndex == 0 && (index + 1) == PageSize)
                {
                    isRight = false;
                    isEnd = true;
                }
                //如果是滚动，且从0->PageSize-1则往后取值
                else if (index == 0 && (LastSelectedIndex + 1) == PageSize)
                {
                    isRight = isEnd = true;
                }

                LastSelectedIndex = index;
                if (isEnd)
                {
                    proBar.Visibility = Visibility.Visible;
                    // Going forward past the last slot moves the start on by one photo before the
                    // window is refilled. Going back, the last slot then holds the current photo.
                    PhotoIndex += isRight ? 1 : 0;
                    // A false isRight moves the window back by PageSize; true starts it at the
                    // updated PhotoIndex.
                    BindPhotoList(isRight);
                    if (!isRight) PhotoIndex = Items[index].ImageIndex;
                }
                else
                {
                    var selectedPhoto = pivotList.SelectedItem as PhotoList;
                    // Within the window, PhotoIndex follows the ImageIndex of the selected photo.
                    if (selectedPhoto != null) PhotoIndex = selectedPhoto.ImageIndex;
                }
            });
        }

        /// <summary>
        /// Returns any transform to identity, then drops it together with the pinch start values
        /// and the drag permission.
        /// </summary>
        private void InitialTransform()
        {
            if (ImageTransform != null)
            {
                ImageTransform.TranslateX = ImageTransform.TranslateY = 0;
                ImageTransform.ScaleX = ImageTransform.ScaleY = 1;
                ImageTransform.Rotation = 0;
            }
            ImageTransform = null;
            _initialAngle = 0;
            _initialScale = 0;
            _allowDrag = false;
        }

        /// <summary>
        /// A tap only recentres the image, and only while it is zoomed past 1.
        /// </summary>
        private void OnTap(object sender, GestureEventArgs e)
        {
            if (!_allowDrag) return;
            BindImageTransform(sender);
            ImageTransform.TranslateX = ImageTransform.TranslateY = 0;
        }

        /// <summary>
        /// Creates the shared transform only on the first gesture after a reset and attaches it to
        /// the gesture's Image; a sender that is not an Image leaves it unattached.
        /// </summary>
        private void BindImageTransform(object sender)
        {
            if (ImageTransform != null) return;
            ImageTransform = new CompositeTransform();
            var img = sender as Image;
            if (img != null)
            {
                img.RenderTransform = ImageTransform;
            }
        }

        /// <summary>
        /// A double tap sets the scale back to 1 but keeps any pan and rotation.
        /// </summary>
        private void OnDoubleTap(object sender, GestureEventArgs e)
        {
            BindImageTransform(sender);
            ImageTransform.ScaleX = ImageTransform.ScaleY = 1;
        }

        /// <summary>
        /// Holding a zoomed image undoes pan, zoom and rotation at once.
        /// </summary>
        private void OnHold(object sender, GestureEventArgs e)
        {
            if (!_allowDrag) return;
            BindImageTransform(sender);
            ImageTransform.TranslateX = ImageTransform.TranslateY = 0;
            ImageTransform.ScaleX = ImageTransform.ScaleY = 1;
            ImageTransform.Rotation = 0;
        }

        /// <summary>
        /// The pinch deltas are totals since the gesture began, so the start rotation and scale are
        /// recorded here; a fresh transform starts at scale 1.
        /// </summary>
        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            BindImageTransform(sender);
            _initialAngle = ImageTransform.Rotation;
            _initialScale = ImageTransform.ScaleX;
        }

        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (!_allowDrag) return;
            BindImageTransform(sender);
            // The pan follows the finger by adding each drag step's change.
            ImageTransform.TranslateX += e.HorizontalChange;
            ImageTransform.TranslateY += e.VerticalChange;
        }

        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            BindImageTransform(sender);
            // Example: a pinch starting at scale 1.5 with a distance ratio of 2 gives 3.0, which
            // allows dragging and is then capped at 2.5; a ratio of 0.5 gives 0.75 and turns
            // dragging off.
            ImageTransform.Rotation = _initialAngle + e.TotalAngleDelta;
            ImageTransform.ScaleX = ImageTransform.ScaleY = _initialScale * e.DistanceRatio;
            //只有放大后才允许拖动
            _allowDrag = ImageTransform.ScaleX > 1;
            //如果放大倍数>2.5，则设置为2.5
            if (ImageTransform.ScaleX > 2.5)
                ImageTransform.ScaleX = ImageTransform.ScaleY = 2.5;
        }

        private void ImageSaveAs_Tap(object sender, EventArgs e)
        {
            // A selected index below 1, including -1 for no selection, uses slot 0.
            var item = Items[pivotList.SelectedIndex < 1 ? 0 : pivotList.SelectedIndex];
            try
            {
                var url = item.ImageUrl;
                // If the URL still holds a {0} slot, it is filled with 6 for the download.
                if (url.Contains("{0}"))
                {
                    url = string.Format(item.ImageUrl, 6);
                }
                ShowSavePrompt("正在保存图片，请稍后！");
                // The stream goes to SaveImageToLibrary and a failed request goes to
                // SaveFailedPrompt; the catch covers only errors thrown within this method.
                var request = new WebHelper(url)
                {
                    ResponseStreamCallback = SaveImageToLibrary,
                    RequestFailedCallback = SaveFailedPrompt
                };
                request.BeginRequest();
            }
            catch (Exception)
            {
                ShowSavePrompt("图片保存失败，请稍后尝试保存！");
            }
        }

        /// <summary>
        /// Ignores the error details, so SaveImageToLibrary can pass null here.
        /// </summary>
        private void SaveFailedPrompt(WebError error)
        {
            ShowSavePrompt("图片保存失败，请稍后尝试保存！");
        }

        private void SaveImageToLibrary(Stream imageStream)
        {
            try
            {
                using (var library = new MediaLibrary())
                {
                    // Appending the current tick count gives each saved picture its own file name.
                    var fileName = "汽车报价大全图片_" + DateTime.Now.Ticks + ".jpg";
                    library.SavePicture(fileName, imageStream);
                }
                // Only the success toast gets a tap handler, which starts a PhotoChooserTask.
                ShowSavePrompt("图片保存成功！　　[点击查看]", (sender, e) =>
                {
                    var photoTask = new PhotoChooserTask();
                    photoTask.Show();
                });
            }
            catch (Exception)
            {
                SaveFailedPrompt(null);
            }
        }

        /// <summary>
        /// The toast is built on the page dispatcher, so the download callbacks can call this; any
        /// toast still shown is hidden first, leaving only the latest message.
        /// </summary>
        private void ShowSavePrompt(string msg, EventHandler<System.Windows.Input.GestureEventArgs> tapHandler = null)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (_prompt != null)
                    _prompt.Hide();
                _prompt = new ToastPrompt()
                {
                    ImageSource = new BitmapImage(new Uri("/Toolkit.Content/small_icon.png", UriKind.Relative)),
                    Message = msg
                };
                if (tapHandler != null)
                    _prompt.Tap += tapHandler;
                _prompt.Show();
            });
        }
    }
}
