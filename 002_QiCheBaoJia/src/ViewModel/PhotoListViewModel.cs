/*
 * Shows the photo albums of one car series in a pivot, one page of photos per album at a time. The
 * album list comes in through PageParameter on navigation. Each non-empty album gets a contiguous
 * index that is both its position in AlbumList and its key in PhotoData. One PhotoListService
 * request per album fills PhotoData with that album's full photo list. Photos then move from
 * PhotoData into the album's Items PageSize at a time, first when the reply arrives and then on
 * each PhotoMoreCommand, and selecting a photo hands the whole album to the photo view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Controls;
using System.Collections.ObjectModel;
using System.Linq;




namespace QiCheBaoJia.ViewModel
{
    public class PhotoListViewModel : GeneralViewModel
    {
        private string _serialName;
        public PhotoListViewModel()
        {
            InitialData();
            // With 21 photos per page, an album of 50 shows photos 0–20 first, then 21–41, then
            // the last 8 (42–49).
            PageSize = 21;
            IsLoading = true;
            PhotoMoreCommand = new RelayCommand<object>((argu) =>
            {
                // The command argument is the album index, and the page is appended through the
                // dispatcher so the bound collection changes on the UI thread.
                Deployment.Current.Dispatcher.BeginInvoke(() => NextPagePhotoList(argu.AsInt()));
            });
            PhotoSelectedCommand = new RelayCommand<object>(SelectedPhoto);
        }

        private void InitialData()
        {
            AlbumList = new ObservableCollection<PhotoGroup>();
            PhotoData = new Dictionary<int, List<PhotoList>>();
        }

        public int PageSize { get; set; }

        private void InitialAlbumList()
        {
            // PageParameter is consumed once and cleared; anything other than a List<PhotoList>
            // gives an empty album list.
            var albums = PageParameter is List<PhotoList> ? PageParameter as List<PhotoList> : new List<PhotoList>();
            PageParameter = null;
            int index = 0;
            AlbumList.Clear();
            var photoData = new Dictionary<int, List<PhotoList>>();

            foreach(var item in albums)
            {
                PhotoGroup photoGroup = new PhotoGroup(item);
                // Empty albums are skipped without using an index, so indices stay contiguous:
                // albums with counts 5, 0 and 3 get indices 0 and 1.
                if (photoGroup.ImageCount < 1)
                    continue;
                photoGroup.GroupIndex = index;
                AlbumList.Add(photoGroup);
                photoData.Add(index, new List<PhotoList>());
                index++;
            }
            PhotoData = photoData;
        }

        public override void OnNavigatedTo(System.Collections.Generic.IDictionary<string, string> queryString, System.Windows.Navigation.NavigationEventArgs e)
        {
            SerialName = queryString.Get(Fields.SerialName);
            int serialID = queryString.Get(Fields.SerialID).AsInt();
            // Returning to the same series keeps the loaded albums and the paging state instead of
            // reloading them; a new navigation still selects the album asked for.
            if (serialID != SerialID)
            {
                SerialID = serialID;
                InitialData();
                // InitialAlbumList must build AlbumList before Initial sends one request per
                // album.
                InitialAlbumList();
                Initial();
            }
            int groupID = queryString.Get(Fields.PhotoGroupID).AsInt();
            // Only a fresh navigation jumps to the requested album; going back keeps the pivot
            // where the user left it.
            if (groupID > 0 && e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                SelectPivotList(groupID);
            }

        }

        private void Initial()
        {
            foreach (var item in AlbumList)
            {
                // One request is sent per album; ExtendData carries the album back so each reply
                // fills the right album, whatever order the replies arrive in.
                PhotoListService service = new PhotoListService(SerialID, item.GroupID)
                {
                    ExtendData = item,
                    UpdateDataExtendAction = FillupPhotoList,
                    UpdateErrorAction = UpdatePageFailed
                };
                service.LoadData();
            }
        }


        #region Property Command
        public RelayCommand<object> PhotoSelectedCommand { get; set; }
        public RelayCommand<object> PhotoMoreCommand { get; set; }

        public Dictionary<int, List<PhotoList>> PhotoData { get; set; }


        public ObservableCollection<PhotoGroup> AlbumList { get; set; }

        public int SerialID { get; set; }
        public string SerialName
        {
            get { return _serialName; }
            set { _serialName = value; RaisePropertyChanged("SerialName"); }
        }

        #endregion

        #region Action Function

        private void SelectedPhoto(object item)
        {
            var list = item.AsListBox();
            // CurrentSender must be the pivot, because its selected index is the album index into
            // PhotoData.
            if (CurrentSender == null || !(CurrentSender is Pivot) || list == null)
            {
                return;
            }
            var sender = CurrentSender as Pivot;
            int index = sender.SelectedIndex;
            // The selection is cleared so tapping the same photo again raises a new selection.
            item = list.SelectedItem;
            list.SelectedItem = null;
            SelectedPhoto(item, index);
        }

        private void SelectedPhoto(object item, int index)
        {
            if (!(item is PhotoList))
                return;
            PhotoList photo = item as PhotoList;
            // The photo view gets the album's full list, not just the pages shown. ImageIndex, set
            // in FillupPhotoList, is the photo's position in that list.
            View.PhotoView.DefaultData = PhotoData[index];
            Navigate(PageViewMethod.AsUri(PageView.PhotoView, Fields.ID, photo.ImageIndex));
        }

        private void FillupPhotoList(List<PhotoList> list, object extendData)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Runs on the UI thread because it changes AlbumList items and PhotoData, which
                // the UI thread also reads.
                int groupIndex = AlbumList.IndexOf(extendData as PhotoGroup);
                // A reply for an album no longer in AlbumList is dropped, so a late reply from an
                // earlier series cannot fill the current one.
                if (list.IsEmpty() || groupIndex < 0)
                    return;
                if (IsLoading)
                    IsLoading = false;
                //为图片加上一个索引值
                AlbumList[groupIndex].ImageCount = list.Count;
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].ImageIndex = i;
                }
                // Replaces the empty list made in InitialAlbumList, then shows the first page.
                PhotoData[groupIndex] = list;
                NextPagePhotoList(groupIndex);
            });
        }

        private void NextPagePhotoList(int key)
        {
            // A key with no PhotoData entry does nothing; otherwise the key also serves as the
            // AlbumList index.
            if (!PhotoData.ContainsKey(key))
            {
                return;
            }

            var group = AlbumList[key];
            List<PhotoList> list = new List<PhotoList>();
            // Items.Count is how many photos are already shown, so the next page starts there. The
            // loop stops after PageSize more or at the end of the list, so once every photo is
            // shown the page is empty.
            int fromIndex = group.Items.Count;
            for (int index = fromIndex; index < PageSize + fromIndex && index < PhotoData[key].Count; index++)
            {
                list.Add(PhotoData[key][index]);
            }

            group.AddList(list);
        }

        private void SelectPivotList(int groupID)
        {
            if (!(CurrentSender is Pivot))
            {
                return;
            }
            Pivot sender = CurrentSender as Pivot;
            // groupID is the album's id, which is mapped to its pivot position; an unknown id
            // leaves the selection unchanged.
            var current = AlbumList.FirstOrDefault(m => m.GroupID == groupID);
            if (current != null)
                sender.SelectedIndex = current.GroupIndex;
        }
        #endregion
    }
}
