/*
 * Lists the app's pages as enum values; the page classes shown here pass their own value to
 * App.OnPageStart when entered and to App.OnPageEnd when left.
 */
using Microsoft.Phone.Shell;
using System.Windows; 
using TorneFen.Phone;
namespace QiCheBaoJia
{
    public enum  PageView
    {
        /// <summary>
        /// MainPage is pinned to 0 and each later member takes the previous value plus one, so
        /// SerialList is 6 and CarList is 8; inserting or reordering members shifts every value
        /// after the change.
        /// </summary>
        MainPage= 0,
        Search,
        Favorite,
        City,
        CityList,
        MasterList,
        SerialList,
        SerialDetail,
        CarList,
        CarDetail,
        CarCompareNo1,
        CarCompareNO2,
        CarCalculation,
        CarNumber,
        CarNumberAdd,
        CarNumberEdit,
        PhotoList,
        PhotoView,
        NewsList,
        NewsView,
        NewsReview,
        NewsReviewAdd,
        NewsShare,
        NewCarNewsList,
        ReviewList,          
        ReviewDetail,
        DealerView,
        DealerEnquiryOrder,
        DealerSwapOrder,
        DealerPromotion,
        DealerNews,
        TopicView,
        WeiBo,
        More,
        About,
        Feedback
    }
}
