/*
 * Supplies the authorization codes and source IDs that Dealer adds to its requests. The promotion
 * values are constant. The enquiry source ID and the swap-order auth code depend on
 * AppConfig.CurrentProduct, and a product outside both switches gets an empty string.
 */
using TorneFen.Phone.Model;

namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 产品授权码
    /// </summary>
    public static class ProductAuthCode
    {

        public static string DealerPromotionAuthCode() {
            return "YOUR_PROMOTION_AUTH_CODE";
        }
        /// <summary>
        /// Returned as a string because Dealer passes it straight into a Fields query fragment.
        /// </summary>
        public static string DealerPromotionSourceID()
        {
            return "28";
        }
        public static string DealerEnquiryOrderSourceID()
        {
            string authCode = string.Empty;
            switch (AppConfig.CurrentProduct)
            {
                case Product.汽车汇:
                    authCode = "30";
                    break;
                case Product.汽车报价大全:
                    authCode = "31";
                    break;
            }
            return authCode;
        }

        public static string DealerSwapOrderAuthCode()
        {
            string authCode = string.Empty;
            switch (AppConfig.CurrentProduct)
            {
                case Product.汽车汇:
                    authCode = "YOUR_SWAP_ORDER_AUTH_CODE_1";
                    break;
                case Product.汽车报价大全:
                    authCode = "YOUR_SWAP_ORDER_AUTH_CODE_2";
                    break;
            }
            return authCode;
        }

    }
}
