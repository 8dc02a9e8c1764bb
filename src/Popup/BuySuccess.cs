/*
 * Shows a purchase confirmation by filling the label's format template with the bought amount,
 * then shrinks it away.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    public class BuySuccess : MonoBehaviour
    {
        public Text txtMessageBuySuccess;

        private string _saveTextMessageBuySuccess = string.Empty;

        private void Awake()
        {
            // The template is read from the label once, before Show overwrites it.
            if (_saveTextMessageBuySuccess.Length == 0)
            {
                _saveTextMessageBuySuccess = txtMessageBuySuccess.text;
            }

            gameObject.SetActive(false);
        }

        public void Show(int value)
        {
            gameObject.transform.localScale = Vector2.one;
            txtMessageBuySuccess.text = string.Format(_saveTextMessageBuySuccess, value);
            gameObject.SetActive(true);
            // After two seconds the popup scales to zero over 0.2 seconds but stays active; the
            // next Show restores its scale.
            gameObject.transform.DOScale(0f, 0.2f).SetDelay(2f)
                ;
        }
    }
}
