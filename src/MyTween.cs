using DG.Tweening;
using UnityEngine;

/// <summary>
/// My tween.
/// </summary>
public static class MyTween
{
    public delegate void CallBack();

    /// <summary>
    /// One flag shared by every button, so while any click animation runs, all other clicks are
    /// ignored.
    /// </summary>
    private static bool isClick = true; // Whether user can still click this button.

    /// <summary>
    /// Tween Scale Up/Down to this gameObject
    /// </summary>
    /// <param name="gameObject">Game object.</param>
    /// <param name="callBack">Call Back (optional).</param>
    public static void AnimButtonClickScaleUpToDown(GameObject gameObject, CallBack callBack = null)
    {
        // Rejected clicks play no sound and never run their callback.
        if (!isClick)
        {
            return;
        }

        isClick = false;
        EffectsSound.Instance.ButtonClick();

        // Than = 0.2f de tao hieu ung Up/Down
        // ScaleUp
        // ScaleDown
        float scaleOrignal = gameObject.transform.localScale.x;
        // Example: scale 1 grows to 1.2 over 0.1 s and returns to 1 over 0.1 s; only the x scale
        // is read and applied uniformly.
        float scaleUp = scaleOrignal + 0.2f;
        // Tween ScaleUp
        gameObject.transform.DOScale(scaleUp, 0.1f)
            .OnComplete(() =>
            {
                // Tween ScaleDown ve original
                gameObject.transform.DOScale(scaleOrignal, 0.1f)
                    .OnComplete(() =>
                    {
                        // Reset only when the scale-down completes; a killed tween leaves every
                        // button locked.
                        isClick = true;
                        if (callBack != null)
                        {
                            callBack();
                        }
                    });
            });
    }
}
