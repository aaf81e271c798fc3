namespace TorneFen.Phone.Model
{
    /// <summary>
    /// 商业险方案
    /// </summary>
    public enum InsuranceType
    {
        /// <summary>
        /// Values follow declaration order, from Basic = 0 to Userdefined = 3.
        /// </summary>
        Basic,       //基本险
        Economic,    //经济险
        Full,        //全险
        Userdefined  //自定义
    }
}
