namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// list.ashx 的查询编号
    /// </summary>
    public static class Command
    {
        /// <summary>
        /// 经销商详情
        /// </summary>
        public const int Dealer = 8;
    }
}
