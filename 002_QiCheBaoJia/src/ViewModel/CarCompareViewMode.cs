/*
 * Drives a page that compares two car models side by side. A car chosen for slot 1 or slot 2
 * arrives through the messenger and fills that slot's name, image and prompts. It then starts a
 * two-stage load: the parameter groups first, then the car's parameter values. Those values are
 * grouped by GroupName and either added as a fresh list or merged by Key into the rows already
 * shown, into Value for slot 1 or Value2 for slot 2. ToCompare switches between all rows and only
 * the rows whose two values differ, and ToClear empties one slot. The ButtonContent text and the
 * status field tell these methods which mode and which cleared slot they are in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TorneFen.Phone;
using TorneFen.Phone.DataService;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using Coding4Fun.Toolkit.Controls;

namespace QiCheBaoJia.ViewModel
{
    /// <summary>
    /// 车型对比显示的ViewModel
    /// </summary>
    public class CarCompareViewMode : GeneralViewModel
    {
        // 0 为未清空 1 为已清空车型1 2 为已清空车型2
        private int status;
        #region Private Field

        //车型1
        private CarModel _carModelNo1;

        /// <summary>
        /// Backing fields for the bound properties below. The property setters raise
        /// PropertyChanged, so writing these fields directly would not update the view.
        /// </summary>
        public string _SerialName;

        public string _ButtonContent;

        public string _note;

        public string _note2;

        public string _note3;

        public string _SerialName2;

        public bool _compareButtonShow;

        public bool _imgShow;

        public bool _imgShow2;

        public string _img;

        public string _img2;

        //车型2
        private CarModel _carModelNo2;

        // 是否清空参数列表后重新加载
        private bool ParamGroupListClear = true;

        //判断选择的是不是车型1
        private bool IsCarModeNo1 = true;

        /// <summary>
        /// Set by every load step and by every rebuild in ToCompare. It is true when the latest
        /// source list had no items.
        /// </summary>
        private bool _paramIsEmpty;

        private bool _paramIsLoading;

        /// <summary>
        /// Each InitialCarParam call replaces this with a new group service, so it only ever refers
        /// to the latest load.
        /// </summary>
        private CarParamGroupServcie _groupService;
        //全部参数
        private List<CarParamItem> allParam = new List<CarParamItem>();
        #endregion

        /// <summary>
        /// Registers one callback per slot, keyed by the PageView tokens, so a selection page can
        /// send a CarModel to a specific slot.
        /// </summary>
        public CarCompareViewMode()
        {
            Messenger.Default.Register<CarModel>(this, PageView.CarCompareNo1, CarModelSelectedCallBack);
            Messenger.Default.Register<CarModel>(this, PageView.CarCompareNO2, CarModelSelectedCallBack2);
            // ButtonContent doubles as the mode flag: "隐藏相同项" means all rows are shown, and
            // "显示相同项" means only the differing rows are shown.
            ButtonContent = "隐藏相同项";
            _carModelNo1 = new CarModel();
            _carModelNo2 = new CarModel();
            CarImg = "\\Toolkit.Content\\selectCar.png";
            CarImg2 = "\\Toolkit.Content\\selectCar.png";
            // The list is created here and never replaced, so the view keeps one collection bound
            // for the page's lifetime.
            ParamGroupList = new ObservableCollection<GroupList<CarParamItem>>();
            ParamGroupListClear = true;
            CarImgShow = false;
            CarImgShow2 = false;
            CompareButtonShow = false;
            Note = "添加车型";
            Note2 = "添加车型";
            Note3 = "请添加对比车型";
            // Both commands take the raw command parameter: ToClear expects "1" or "2", and
            // ToCompare expects the pressed Button.
            ClearCommand = new RelayCommand<object>(ToClear);
            CompareCommand = new RelayCommand<object>(ToCompare);
        }

        /// <summary>
        /// 显示/隐藏相同的参数
        /// </summary>
        private void ToCompare(object obj)
        {
            // The callers inside this class pass new Button(), whose Content is null. That sends
            // them to the restore branch below whatever ButtonContent says.
            var submitButton = obj as Button;
            if (submitButton == null)
            {
                return;
            }
            // Hide branch: taken only from a real button press while all rows are shown.
            if (submitButton.Content != null 
                && ButtonContent == "隐藏相同项")
            {
                ButtonContent = "显示相同项";
               submitButton.Content="显示相同项";
                // The list collects only rows whose two values differ, while allParam is refilled
                // with every row so the restore branch can bring the full list back.
                var list = new List<CarParamItem>();
                allParam.Clear();
                foreach (var item in ParamGroupList)
                {
                    foreach (var cp in item)
                    {
                        if (cp.Value != cp.Value2)
                        {
                            // Each row is copied into a new CarParamItem, so later changes to the
                            // displayed rows do not reach the allParam copies.
                            list.Add(new CarParamItem { GroupName = cp.GroupName, Key = cp.Key, Value = cp.Value, Value2 = cp.Value2,Title=cp.Title });
                        }
                        allParam.Add(new CarParamItem { GroupName = cp.GroupName, Key = cp.Key, Value = cp.Value, Value2 = cp.Value2,Title=cp.Title });
                    }
                }
                // The clear happens at once, and the rebuild is queued on the UI dispatcher, so
                // the list stays empty until the queued work runs.
                ParamGroupList.Clear();
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {

                    ParamIsEmpty = list.IsEmpty();
                    // Resets the cleared-slot marker: allParam was just taken from the current
                    // rows, which already carry any blanks from an earlier ToClear.
                    status = 0;

                    if (ParamIsEmpty)
                    {
                        return;
                    }

                    // Rows are regrouped by GroupName, so a group with no differing rows drops out
                    // of the view entirely.
                    var groups = list.GroupBy(item => item.GroupName)
                                    .Select(c => new GroupList<CarParamItem>(c));

                    foreach (var item in groups)
                    {
                        ParamGroupList.Add(item);
                    }
                });
            }
            else
            {
                // Restore branch: it rebuilds every group from the allParam snapshot taken by the
                // last hide.
                ParamGroupList.Clear();
                submitButton.Content = "隐藏相同项";
                ButtonContent = "隐藏相同项";
                ParamGroupList.Clear();
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // If no hide has run yet, allParam is empty, so this only clears the view
                        // and sets ParamIsEmpty.
                        ParamIsEmpty = allParam.IsEmpty();

                        if (ParamIsEmpty)
                        {
                            return;
                        }

                        var groups = allParam.GroupBy(item => item.GroupName)
                                         .Select(c => new GroupList<CarParamItem>(c));

                        foreach (var item in groups)
                        {
                            foreach (var cp in item)
                            {
                                // This blanking runs inside the queued rebuild because ToClear's
                                // own loop runs before the rebuild refills the list. Example: with
                                // status 1, every restored row gets Value "" and keeps Value2.
                                if (status == 0)
                                { }
                                else if (status == 1)
                                {
                                    cp.Value = "";
                                }
                                else
                                {
                                    cp.Value2 = "";
                                }
                            }
                            ParamGroupList.Add(item);
                        }
                    });
            }
        }

        /// <summary>
        /// 清空车1车2
        /// </summary>
        private void ToClear(object obj)
        {
            // ParamGroupList is set in the constructor, so in practice this only guards against a
            // later null assignment.
            if (ParamGroupList == null)
            {
                return;
            }
            // The parameter picks the slot: "1" clears slot 1 and "2" clears slot 2. Any other
            // value skips both and only reaches the final check.
            if (obj.ToString() == "1")
            {
                status = 1;
                // If only the differing rows are shown, the full list is restored first. The
                // status set just above tells that restore which side's values to blank.
                if (this.CompareButtonShow && ButtonContent != "隐藏相同项")
                {
                    ToCompare(new Button());
                }
                
                
                CarImgShow = false;
                CarImg = "\\Toolkit.Content\\selectCar.png";
                _carModelNo1 = null;
               // Clears the slot's values on the rows shown now, and the rows stay in place for
               // the other slot's car.
               foreach(var gl in ParamGroupList)
	          {
		          foreach(var s in gl)
		          {
			          s.Value="";
		          }
	          }
               CompareButtonShow = false;
                Note = "添加车型";
            }
            else if (obj.ToString() == "2")
            {
                status = 2;
                if (this.CompareButtonShow && ButtonContent != "隐藏相同项")
                {
                    ToCompare(new Button());
                }
                 CarImg2 = "\\Toolkit.Content\\selectCar.png";
                _carModelNo2 = null;
                CarImgShow2 = false;
                foreach (var gl in ParamGroupList)
                {
                    foreach (var s in gl)
                    {
                        s.Value2 = "";
                    }
                }
                CompareButtonShow = false;
                Note2 = "添加车型";
            }
            // Once neither slot shows a car, the rows are dropped and the default prompt returns.
            if (CarImgShow == false && CarImgShow2 == false)
            {
                ParamGroupList.Clear();
                CompareButtonShow = false;
                Note3 = "请添加对比车型";
            }
       
        }

        /// <summary>
        /// 清空车型
        /// </summary>
        public RelayCommand<object> ClearCommand { get; set; }

        /// <summary>
        /// 点击对比按钮事件
        /// </summary>
        public RelayCommand<object> CompareCommand { get; set; }

        /// <summary>
        /// 车型1
        /// </summary>
        public CarModel CarModelNo1
        {
            get
            {
                return _carModelNo1;
            }
            set
            {
                // The compare button appears only when the other slot already shows a car. Setting
                // Note to "" also clears the shared prompt Note3.
                _carModelNo1 = value;
                CarImgShow = true;
                if (CarImgShow2)
                {
                    CompareButtonShow = true;
                }
                Note = "";
                // The full name and image come straight from the assigned model, so the value must
                // be non-null.
                SerialName = _carModelNo1.GetCarFullName();
                CarImg = _carModelNo1.CarImg;

                RaisePropertyChanged("CarModelNo1");
            }
        }

        /// <summary>
        /// 参数组
        /// </summary>
        public ObservableCollection<GroupList<CarParamItem>> ParamGroupList { get; set; }

        /// <summary>
        /// 车型1全称
        /// </summary>
        public string SerialName
        {
            get
            {
                return _SerialName;
            }
            set
            {
                _SerialName = value;
                RaisePropertyChanged("SerialName");
            }
        }

        /// <summary>
        /// 按钮的text
        /// </summary>
        public string ButtonContent
        {
            get
            {
                return _ButtonContent;
            }
            set
            {
                _ButtonContent = value;
                RaisePropertyChanged("ButtonContent");
            }
        }

        /// <summary>
        /// 车型1添加提示文字
        /// </summary>
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = value;
                // Any empty prompt for a slot hides the shared "请添加对比车型" prompt. ToClear sets it
                // again once both slots are empty.
                if (string.IsNullOrEmpty(_note))
                {
                    Note3 = "";
                }
                RaisePropertyChanged("Note");
            }
        }

        /// <summary>
        /// 车型2添加提示文字
        /// </summary>
        public string Note2
        {
            get
            {
                return _note2;
            }
            set
            {
                _note2 = value;
                if (string.IsNullOrEmpty(_note2))
                {
                    Note3 = "";
                }
                RaisePropertyChanged("Note2");
            }
        }

        /// <summary>
        /// 默认添加提示文字
        /// </summary>
        public string Note3
        {
            get
            {
                return _note3;
            }
            set
            {
                _note3 = value;
                RaisePropertyChanged("Note3");
            }
        }

        /// <summary>
        /// 车型2全称
        /// </summary>
        public string SerialName2
        {
            get
            {
                return _SerialName2;
            }
            set
            {
                _SerialName2 = value;
                RaisePropertyChanged("SerialName2");
            }
        }

        /// <summary>
        /// 加对比显示属性
        /// </summary>
        public bool CompareButtonShow
        {
            get
            {
                return _compareButtonShow;
            }
            set
            {
                _compareButtonShow = value;
                RaisePropertyChanged("CompareButtonShow");
            }
        }

        /// <summary>
        /// 车型1图片显示属性
        /// </summary>
        public bool CarImgShow
        {
            get
            {
                return _imgShow;
            }
            set
            {
                _imgShow = value;
                RaisePropertyChanged("CarImgShow");
            }
        }

        /// <summary>
        /// 车型2图片显示属性
        /// </summary>
        public bool CarImgShow2
        {
            get
            {
                return _imgShow2;
            }
            set
            {
                _imgShow2 = value;
                RaisePropertyChanged("CarImgShow2");
            }
        }

        /// <summary>
        /// 车型1的图片
        /// </summary>
        public string CarImg
        {
            get
            {
                return _img;
            }
            set
            {
                _img = value;
                RaisePropertyChanged("CarImg");
            }
        }

        /// <summary>
        /// 车型2的图片
        /// </summary>
        public string CarImg2
        {
            get
            {
                return _img2;
            }
            set
            {
                _img2 = value;
                RaisePropertyChanged("CarImg2");
            }
        }

        /// <summary>
        /// 车型2
        /// </summary>
        public CarModel CarModelNo2
        {
            get
            {
                return _carModelNo2;
            }
            set
            {
                _carModelNo2 = value;
                CarImgShow2 = true;
                Note2 = "";
                if (CarImgShow)
                {
                    CompareButtonShow = true;
                }
                SerialName2 = _carModelNo2.GetCarFullName();
                CarImg2 = _carModelNo2.CarImg;

                RaisePropertyChanged("CarModelNo2");

            }
        }

        /// <summary>
        /// Handles a car chosen for slot 2. A car already in slot 1 with the same Car_ID is refused
        /// with a message box, and nothing changes.
        /// </summary>
        private void CarModelSelectedCallBack2(CarModel obj)
        {
            if (_carModelNo1 != null)
            {
                if (_carModelNo1.Car_ID == obj.Car_ID)
                {
                    MessageBox.Show("该车已在对比列表中");
                    return;
                }
            }
            // If only the differing rows are shown, the full list is restored before the new car's
            // values are merged, so the merge also reaches rows that were hidden.
            if (ButtonContent == "显示相同项")
            {
                if (this.CompareButtonShow)
                {
                   ToCompare(new Button());
                }
            }
            // The list is rebuilt from scratch only when nothing is on screen. Otherwise the new
            // values are merged into the existing rows by Key.
            if (ParamGroupList.Count > 0 || CarImgShow2 || CarImgShow)
            {
                ParamGroupListClear = false;
            }
            else
            {
                ParamGroupListClear = true;
            }
            this.CarModelNo2 = obj;
            // CarID is parsed from the model's CarID string, and Int32.Parse throws a
            // FormatException if it is not numeric.
            this.CarID = Int32.Parse(obj.CarID);
            // InitialCarParam keeps this with the load, so FillupCarParamList knows whether the
            // values go into Value or Value2.
            IsCarModeNo1 = false;
            this.InitialCarParam();
            // After a new load the view is in show-all mode, so the button text is reset to match.
            ButtonContent = "隐藏相同项";
        }
        /// <summary>
        /// Handles a car chosen for slot 1, with the same duplicate check, restore and merge
        /// decision as the slot 2 handler, mirrored.
        /// </summary>
        private void CarModelSelectedCallBack(CarModel obj)
        {
            if (_carModelNo2 != null)
            {
                if (_carModelNo2.Car_ID == obj.Car_ID)
                {
                    MessageBox.Show("该车已在对比列表中");
                    return;
                }
            }


            if (ButtonContent == "显示相同项")
            {
                if (this.CompareButtonShow)
                {
                    ToCompare(new Button());
                }

            }
           
            if (ParamGroupList.Count > 0 || CarImgShow2 || CarImgShow)
            {
                ParamGroupListClear = false;
            }
            else
            {
                ParamGroupListClear = true;
            }
            this.CarModelNo1 = obj;
            // IsCarModeNo1 is kept with the load that InitialCarParam starts, so FillupCarParamList
            // fills this slot even if the other slot is picked before the load finishes.
            IsCarModeNo1 = true;
            this.CarID = Int32.Parse(obj.CarID);
            InitialCarParam();
            ButtonContent = "隐藏相同项";
        }

        /// <summary>
        /// This is the input to InitialCarParam, which reads it once when it starts a load.
        /// </summary>
        public int CarID
        {
            get;
            set;
        }

        public bool ParamIsEmpty
        {
            get
            {
                return _paramIsEmpty;
            }
            set
            {
                _paramIsEmpty = value;
                RaisePropertyChanged("ParamIsEmpty");
            }
        }

        public bool ParamIsLoading
        {
            get
            {
                return _paramIsLoading;
            }
            set
            {
                _paramIsLoading = value;
                RaisePropertyChanged("ParamIsLoading");
            }

        }

        /// <summary>
        /// 请求车型参数
        /// </summary>
        private void InitialCarParam()
        {
            // A fresh load removes the old rows first, and a merging load keeps them so the other
            // slot's values stay.
            if (ParamGroupListClear)
            {
                ParamGroupList.Clear();
            }
            // Loading has two stages: the parameter groups first, then the car's values for those
            // groups in FillupCarParamGroup. The car, slot and merge flag of this load go with it,
            // so a car picked for the other slot meanwhile does not change them.
            int carID = CarID;
            bool isCarModeNo1 = IsCarModeNo1, paramGroupListClear = ParamGroupListClear;
            _groupService = new CarParamGroupServcie()
            {
                UpdateDataAction = group => FillupCarParamGroup(group, carID, isCarModeNo1, paramGroupListClear),
                UpdateErrorAction = FillupCarParamFailed,
            };
            // ParamIsLoading stays true until the value list arrives, the group list comes back
            // empty, or a service reports an error.
            ParamIsLoading = true;
            _groupService.LoadData();
        }

        private void FillupCarParamGroup(List<CarParamGroup> group, int carID, bool isCarModeNo1, bool paramGroupListClear)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // An empty group result ends the load here, and no value request is made.
                ParamIsEmpty = group.IsEmpty();
                if (ParamIsEmpty)
                {
                    ParamIsLoading = false;
                    return;
                }

                // The value request uses the car, slot and merge flag saved when the load started.
                // The groups are passed along as ExtendData.
                var service = new CarParamListService(carID, false)
                {
                    IsCarCompare=true,
                    UpdateDataAction = list => FillupCarParamList(list, isCarModeNo1, paramGroupListClear),
                    UpdateErrorAction = FillupCarParamFailed,
                    ExtendData = group,
                };
                service.LoadData();
            });
        }

        private void FillupCarParamFailed(WebError obj)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                ParamIsLoading = false;
            });
            // The loading flag is reset through the dispatcher. The error's PromptMessage is shown
            // as a toast from the callback's own thread.
            this.ShowToastPrompt(obj.PromptMessage);
        }

        private void FillupCarParamList(List<CarParamItem> list, bool isCarModeNo1, bool paramGroupListClear)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // An empty value list leaves the current rows as they are and only sets
                // ParamIsEmpty.
                ParamIsLoading = false;
                ParamIsEmpty = list.IsEmpty();

                if (ParamIsEmpty)
                {
                    return;
                }

                var groups = list.GroupBy(item => item.GroupName)
                                 .Select(c => new GroupList<CarParamItem>(c));
                foreach (var item in groups)
                {
                    // Fresh load: every received group is added as is.
                    if (paramGroupListClear)
                    {
                        if (!isCarModeNo1)
                        {
                            foreach (var c in item)
                            {
                                // The service always returns a car's values in Value. For slot 2
                                // they are moved to Value2 so slot 1's column stays blank.
                                c.Value2 = c.Value;
                                c.Value = "";

                            }
                        }

                        ParamGroupList.Add(item);
                    }
                    else
                    {
                        // Merge: each received row looks for a shown row with the same Key. A Key
                        // that is not already shown is skipped and not added.
                        foreach (var c in item)
                        {
                            foreach (var group in ParamGroupList)
                            {

                                var found = false;
                                foreach (CarParamItem li in group)
                                {
                                    if (li.Key == c.Key)
                                    {
                                        // The slot decides the target: slot 1 writes Value and
                                        // slot 2 writes Value2, and the other side's value stays.
                                        if (isCarModeNo1)
                                        {
                                            li.Value = c.Value;
                                        }
                                        else
                                        {
                                            li.Value2 = c.Value;
                                        }
                                        found = true;
                                        break;
                                    }

                                }
                                // Only the first matching row across all groups is updated, then
                                // the search moves on to the next received row.
                                if (found)
                                {
                                    break;
                                }


                            }
                        }
                    }

                }
            });
        }

    }
}
