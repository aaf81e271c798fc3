/*
 * Turns one car's raw parameter dictionary into a flat list of display items, arranged by the
 * group definitions placed in ExtendData. ConvertData keeps the first dictionary of the response
 * in ParamList. It then walks each group's fields and fills Value and GroupName from that
 * dictionary. Compare mode keeps only plain fields. Normal mode also folds the 外部尺寸 group into one
 * size item and adds a color item. Caching is on unless the two-argument constructor turns it off.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 车型参数
    /// </summary>
    public class CarParamListService : DataServiceBase<CarParamItem>
    {
        /// <summary>
        /// Picks the conversion ConvertData uses, so set it before the response arrives.
        /// </summary>
        public bool IsCarCompare = false;
        public CarParamListService(int carID)
            : base(Car.ParameterList(carID),true)
        {
        }

        public CarParamListService(int carID,bool AllowCache)
            : base(Car.ParameterList(carID), AllowCache)
        {
        }

        public override void LoadData()
        {
            LoadDataFromWeb();
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public Dictionary<string, object> ParamList
        {
            get;
            set;
        }

        public override List<CarParamItem> ConvertData(string responseContent)
        {
            List<Dictionary<string, object>> list = JsonHelper.DeserializeList<Dictionary<string, object>>(responseContent);
            if (list == null || list.Count == 0) return null;

            // Only the first dictionary is used. It must be stored before the group walk, because
            // GetParamValue and GetCarColorList read ParamList.
            ParamList = list[0];

            // Without group definitions in ExtendData as a List<CarParamGroup>, or with an empty
            // dictionary, nothing is produced.
            if (ExtendData == null || !(ExtendData is List<CarParamGroup>) || ParamList == null || ParamList.Count == 0) return null;

            if (IsCarCompare)
            {
              return  GetCarParamGroupListCarCompare(ExtendData as List<CarParamGroup>);
            }
            else
            {
                return GetCarParamGroupList(ExtendData as List<CarParamGroup>);
            }
        }

        /// <summary>
        /// 精简的参数列表
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<CarParamItem> GetCarParamGroupListCarCompare(List<CarParamGroup> list)
        {
            // Same field walk as GetCarParamGroupList, but with no size or color item; a field
            // that throws is skipped and the loop goes on.
            List<CarParamItem> result = new List<CarParamItem>();

            CarParamItem colorItem = GetCarColorList();

            foreach (var group in list)
            {
                foreach (var param in group.Fields)
                {
                    try
                    {
                        if (param.Key == null) continue;
                        var value = GetParamValue(param.Key);
                        // A combined key "A,B" that has no value of its own is built from its
                        // first two parts. With A=1800, B=2000 and Units "mm" it becomes
                        // "1800mm2000". Units is then cleared on the field object itself, and it
                        // stays cleared for later uses of the same group list.
                        if (string.IsNullOrEmpty(value) && param.Key.Contains(","))
                        {
                            var keys = param.Key.ToArrayString(',');
                            value = GetParamValue(keys[0]);
                            if (!string.IsNullOrEmpty(value))
                            {
                                value += param.Units;
                            }
                            value += GetParamValue(keys[1]);
                            param.Units = string.Empty;
                        }

                        if (string.IsNullOrEmpty(value)) continue;
                        // Fields with no value are dropped; otherwise the unit is appended when
                        // present, e.g. "1.6" and "L" give "1.6L".
                        param.Value = !string.IsNullOrEmpty(param.Units) ? value + param.Units : value;
                        param.GroupName = group.Name;
                        result.Add(param);
                    }
                    catch (System.Exception ex)
                    {
                        var message = ex.Message;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 转换数据格式
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<CarParamItem> GetCarParamGroupList(List<CarParamGroup> list)
        {
            List<CarParamItem> result = new List<CarParamItem>();

            CarParamItem colorItem = GetCarColorList();

            // Fields of the 外部尺寸 group are not listed one by one; they are collected here by key
            // as integers.
            CarOutSize size = new CarOutSize();
            foreach (var group in list)
            {
                if (group.Name == "外部尺寸")
                {
                    foreach (var param in group.Fields)
                    {
                        size[param.Key] = GetParamValue(param.Key).AsInt();
                    }
                    continue;
                }

                foreach (var param in group.Fields)
                {
                    if (param.Key==null) continue;
                    var value = GetParamValue(param.Key);
                    if (string.IsNullOrEmpty(value) && param.Key.Contains(","))
                    {
                        var keys = param.Key.ToArrayString(',');
                        value = GetParamValue(keys[0]);
                        if (!string.IsNullOrEmpty(value))
                        {
                            value += param.Units;
                        }
                        value += GetParamValue(keys[1]);
                        param.Units = string.Empty;
                    }

                    if (string.IsNullOrEmpty(value)) continue;
                    param.Value = !string.IsNullOrEmpty(param.Units) ? value + param.Units : value;
                    param.GroupName = group.Name;
                    result.Add(param);
                }
            }

            // Color goes to index 0 first, then size goes to index 0, so a full result reads:
            // size, color, then the ordinary fields.
            if (colorItem != null) result.Insert(0, colorItem);

            // The size item needs at least one collected size and more than one item already in
            // the list, the color item counted.
            if (size.Count > 0 && result.Count > 1)
            {
                var sizeParam = new CarParamItem() { GroupName = CarOutSize.GroupName, SizeList = size };
                result.Insert(0, sizeParam);
            }
            return result;
        }

        /// <summary>
        /// 车型颜色
        /// </summary>
        /// <returns></returns>
        private CarParamItem GetCarColorList()
        {
            // The CarColorList entry holds JSON text, which is parsed into colors; the item's
            // Value is the first color's Url. Returns null when the key is absent or no colors
            // parse.
            if (ParamList.ContainsKey("CarColorList"))
            {
                List<CarOutColor> colorList = JsonHelper.DeserializeList<CarOutColor>(GetParamValue("CarColorList"));
                if (colorList != null && colorList.Count > 0)
                {
                    CarParamItem colors = new CarParamItem() { GroupName = CarOutColor.GroupName, Value = colorList[0].Url, ColorList = new ObservableCollection<CarOutColor>() };
                    colors.ColorList.AddRange(colorList, false);
                    return colors;
                }
            }
            return null;
        }



        /// <summary>
        /// Gives an empty string for a null key, a missing key or a null value, so callers need
        /// only IsNullOrEmpty checks.
        /// </summary>
        private string GetParamValue(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }
            if (!ParamList.ContainsKey(key))
            {
                return string.Empty;
            }
            else
            {
                return (ParamList[key] ?? string.Empty).ToString();
            }
        }
    }
}
