namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 产品线
    /// </summary>
    public enum Product
    {
        QCBJ_WP,
        汽车汇,
        汽车报价大全
    }
}
