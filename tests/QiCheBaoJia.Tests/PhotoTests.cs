using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Windows;
using Microsoft.Phone.Controls;
using QiCheBaoJia.ViewModel;
using TorneFen.Phone;
using TorneFen.Phone.Model;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>A series' albums, a photo full screen, and saving it to the phone's picture library.</summary>
    [Collection("Isolated")]
    public class PhotoTests : AppTest
    {
        [Fact]
        public void AlbumsLoadByPagesAndAPhotoOpensAtItsPlaceAndIsSaved()
        {
            var phone = StartApp();
            phone.Do("open /View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=安达A3");
            phone.Do("wait");
            phone.Do("tap listPhoto 0");
            phone.Do("wait");
            var albums = (PhotoListViewModel)phone.ViewModel;
            Assert.Equal(new[] { "外观", "内饰", "空间", "官方图", "图解" }, albums.AlbumList.Select(a => a.GroupName));
            Assert.Equal(21, albums.AlbumList[0].Items.Count);
            phone.Do("tap btnMore");
            Assert.Equal(25, albums.AlbumList[0].Items.Count);

            phone.Do("tap listPhoto 2");
            var shown = (PhotoList)((Pivot)phone.Find("pivotList")).SelectedItem;
            Assert.Equal("3/25", shown.Name);

            phone.Do("appbar 0");
            phone.Do("wait");
            Assert.Contains("toast: 图片保存成功！　　[点击查看]", phone.Shown);
            byte[] saved;
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = store.OpenFile("MediaLibrary/" + store.GetFileNames("MediaLibrary/*").Single(), FileMode.Open, FileAccess.Read))
            using (var bytes = new MemoryStream())
            {
                file.CopyTo(bytes);
                saved = bytes.ToArray();
            }
            Assert.Equal(new HttpClient().GetByteArrayAsync(shown.ImageUrl).Result, saved);

            phone.Do("tap toast");
            Assert.Contains("task: photo chooser", phone.Shown);
            // Back from the picker (another page stands in for it, as the stand-in's task stays on the page) the gallery is kept.
            phone.Do("open /View/About.xaml");
            Assert.Contains("app bar: [0] 保存", phone.Do("back"));

            // Swiping back from the first slot wraps to the photo before it, and forward again returns to this photo.
            var pivot = (Pivot)phone.Find("pivotList");
            phone.Do("tap pivotList 6");
            Assert.Equal("2/25", ((PhotoList)pivot.Items[6]).Name);
            phone.Do("tap pivotList 0");
            Assert.Equal("3/25", ((PhotoList)pivot.Items[0]).Name);

            // The same photo opens again after back, and a second album of the series opens at its own page.
            phone.Do("back");
            Assert.Contains("== /View/PhotoView.xaml?ID=2  (", phone.Do("tap listPhoto 2"));
            phone.Do("back");
            phone.Do("back");
            Assert.Contains("pivotList: Pivot, 5 items, selected 2", phone.Do("tap listPhoto 2"));
        }

        [Fact]
        public void LatePhotosOfTheSeriesLeftStayOutOfTheNextSeriesAlbums()
        {
            var phone = StartApp();
            phone.Do("open /View/SerialDetail.xaml?CarSerialID=1102&CarSerialName=X5");
            phone.Do("wait");
            var detail = (SerialDetailViewModel)phone.ViewModel;
            var albumsX5 = detail.PhotoAlbum.Concat(new[] { detail.PhotoExplain }).ToList();
            phone.Do("open /View/SerialDetail.xaml?CarSerialID=1101&CarSerialName=A3");
            phone.Do("wait");
            // A3's albums open and, before their photos arrive, X5's albums are opened.
            detail.PhotoExplainSelectedCommand.Execute(null);
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                GeneralViewModel.PageParameter = albumsX5;
                phone.Frame.Navigate(new Uri("/View/PhotoList.xaml?SerialID=1102&SerialName=X5", UriKind.Relative));
            });
            phone.Do("wait");
            var albums = (PhotoListViewModel)phone.ViewModel;
            Assert.Equal(10, albums.AlbumList[0].Items.Count);
            Assert.All(albums.AlbumList.SelectMany(a => a.Items), p => Assert.Contains("/photo/1102/", p.ImageUrl));
        }
    }
}
