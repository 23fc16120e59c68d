using CloudClippy.Model;

namespace CloudClippy.Forms
{
    /// <summary>
    /// The offer to buy premium.
    /// </summary>
    public static class BuyNowForm
    {
        /// <summary>
        /// Shows the buy form, unless the account is premium.
        /// </summary>
        public static void ShowIfNecessary(AccountInfo accountInfo)
        {
            if (accountInfo == null || !accountInfo.IsPremium)
                new BuyFormViewer().ShowDialog();
        }

        /// <summary>
        /// Opens the shop link of the current language.
        /// </summary>
        public static void BuyNow()
        {
            GuiUtils.Helper.CreateProcess(C.L.GetBuyLink());
        }
    }
}
