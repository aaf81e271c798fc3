/*
 * Tracks one photo album shown in a grouped list: its id, its name, its total image count and the
 * images loaded so far. The album header comes from a PhotoList through the second constructor.
 * Pages of images are appended through AddList, and HasMore tells the view whether another page
 * can be requested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace TorneFen.Phone.Model
{
    public class PhotoGroup : ObservableObject
    {
        private int _groupIndex;
        /// <summary>
        /// 相册序号
        /// 用来实现异步滚动和加载
        /// </summary>
        public int GroupIndex 
        {
            get { return _groupIndex; }
            set
            {
                _groupIndex = value;
                RaisePropertyChanged("GroupIndex");
            }
        }

        private bool _hasMore;
        /// <summary>
        /// 是否还有未加载的图片
        /// </summary>
        public bool HasMore 
        {
            get { return _hasMore; }
            set
            {
                _hasMore = value;
                RaisePropertyChanged("HasMore");
            }
        }
        
        private int _groupID;
        /// <summary>
        /// 图片组ID
        /// </summary>
        public int GroupID 
        {
            get { return _groupID; }
            set
            {
                _groupID = value;
                RaisePropertyChanged("GroupID");
            }
        }
        
        private string _groupName;
        /// <summary>
        /// 图片组同名
        /// </summary>
        public string GroupName 
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                RaisePropertyChanged("GroupName");
            }
        }
        
        private int _imageCount;
        /// <summary>
        /// 图片组中图片数量
        /// </summary>
        public int ImageCount 
        {
            get { return _imageCount; }
            set
            {
                _imageCount = value;
                RaisePropertyChanged("ImageCount");
            }
        }
        
        /// <summary>
        /// 已经加载的图片
        /// </summary>
        public ObservableCollection<PhotoList> Items { get; set; }

        public PhotoGroup()
        {
            // Items is created here so that AddList can append to it at once. The header
            // constructor chains to this one for the same reason.
            Items = new ObservableCollection<PhotoList>();
        }

        public PhotoGroup(PhotoList list)
            :this()
        {
            // The backing fields are set directly, so no change notifications fire while the group
            // is built. The header's string id and count are converted with AsInt.
            _groupID = list.PhotoID.AsInt();
            _groupName = list.Name;
            _imageCount = list.ImageCount.AsInt();
        }

        public void AddList(List<PhotoList> list)
        {
            Items.AddRange(list, false);
            // HasMore is recomputed after each page. With an ImageCount of 30, loading 20 gives 20
            // < 30, which is true. Loading the last 10 gives 30 < 30, which is false.
            HasMore = Items.Count < ImageCount;
        }
    }
}
