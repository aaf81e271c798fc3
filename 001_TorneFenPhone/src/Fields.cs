/*
 * The member names are the parameter names, so case matters: SerialID and SerialId, DealerID and
 * dealerid, NewsID and newsid are separate members.
 */
namespace TorneFen.Phone
{
    /// <summary>
    /// 参数名：页面地址用原名，接口地址经 EQ 转为小写
    /// </summary>
    public enum Fields
    {
        AppID, Authcode, CarFactoryID, CarID, CarName, CarSerialID, CarSerialName, CarTypeID, CategoryID, CityID,
        DealerID, FLAG, ForumID, ID, Index, IsSelectMode, Level, ListType, MasterID, Name, NewsID, OP, OrderType,
        PageIndex, PageSize, ParentID, PhotoGroupID, PhotoID, ProID, ProvinceID, ProvinceName, QueryID, SerialID,
        SerialId, SerialName, Skip, SourceID, State, SubjectID, TITLE, TopicID, TopicType, Type, URLData1,
        dealerid, newsid
    }
}
