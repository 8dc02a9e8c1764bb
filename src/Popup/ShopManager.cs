/*
 * Fills the shop labels once in Awake. Item titles come from one format template, and prices come
 * from PurchaserManager by product id. InitForShow hides the remove-ads button when that purchase
 * is recorded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    public class ShopManager : MonoBehaviour
    {
        public GameObject btnRemoveAds;

        public Text txtTitleItemSearch;
        public Text txtTitleItemSwap;
        public Text txtTitleItemTime;

        public Text txtPriceBuyRemoveAds;
        public Text txtPriceBuySearch;
        public Text txtPriceBuySwap;
        public Text txtPriceBuyTime;


        private string _saveTextTitleItemShop = string.Empty;

        private void Awake()
        {
            // The search title's designer text serves as the template for all three titles, so it
            // must be read before being overwritten.
            _saveTextTitleItemShop = txtTitleItemSearch.text;

            txtTitleItemSearch.text = string.Format(_saveTextTitleItemShop, 15);
            txtTitleItemSwap.text = string.Format(_saveTextTitleItemShop, 15);
            txtTitleItemTime.text = string.Format(_saveTextTitleItemShop, 5);


            // Update Price
            string stringPriceBuySearch = PurchaserManager.Instance.GetPriceByProductId("buy_search");
            // A null price leaves the label's existing text; the same variable is reused for the
            // swap and time prices.
            if (stringPriceBuySearch != null)
            {
                txtPriceBuySearch.text = stringPriceBuySearch;
            }

            stringPriceBuySearch = PurchaserManager.Instance.GetPriceByProductId("buy_swap");
            if (stringPriceBuySearch != null)
            {
                txtPriceBuySwap.text = stringPriceBuySearch;
            }

            stringPriceBuySearch = PurchaserManager.Instance.GetPriceByProductId("buy_time");
            if (stringPriceBuySearch != null)
            {
                txtPriceBuyTime.text = stringPriceBuySearch;
            }
        }

        public void InitForShow()
        {
            // Either the store's record or the remove_ads PlayerPrefs flag counts as bought; the
            // button is only hidden here, never shown again.
            if (PurchaserManager.Instance.IsPurchaseredProductId("remove_ads") ||
                PlayerPrefs.GetInt("remove_ads", Utillib.FALSE) == Utillib.TRUE)
            {
                HideButtonRemoveAds();
            }
        }

        public void HideButtonRemoveAds()
        {
            btnRemoveAds.SetActive(false);
        }
    }
}
