/*
 * Runs a loading overlay that persists across scenes, loads scenes asynchronously and drives a
 * DOTween progress bar. Awake keeps one tagged instance alive, and Start can load a default scene.
 * StartScene refuses overlapping loads through isLoading, then runs IELoad. IELoad holds scene
 * activation until the bar has animated near full, then fills and fades the bar. After the fade it
 * runs the caller's callback and rebinds the canvas camera. ShowLoadingBar makes the bar visible
 * and empty again before a later load.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour
{
    public static LoadScene Instance;
    public string nameSceneDefault;

    public GameObject panelLoading;
    public Image progressBar;
    public Image bgProgressBar;

    private AsyncOperation asy;
    private bool isLoading = false;
    private float loadingCounterTime = 0f;
    private bool isStartActiveScene = false;

    public Canvas canvas;
    private bool isStartAnim = false;

    private void Awake()
    {
        // If more than one object carries the CanvasLoading tag, this one destroys itself.
        // Otherwise it survives scene changes and becomes Instance.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("CanvasLoading");
        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
    }

    private void Start()
    {
        if (nameSceneDefault.Length > 0)
        {
            StartScene(nameSceneDefault);
            nameSceneDefault = string.Empty;
        }
    }

    public void StartScene(string nameScene, MyTween.CallBack callBack = null)
    {
        // A request made while a load is running is dropped, not queued, and its callback never
        // runs.
        if (isLoading) return;

        isLoading = true;
        loadingCounterTime = 0f;
        StartCoroutine(IELoad(nameScene, callBack));
    }

    private IEnumerator IELoad(string nameScene, MyTween.CallBack callBack = null)
    {
        isStartActiveScene = false;
        isStartAnim = false;

        asy = SceneManager.LoadSceneAsync(nameScene);
        // With activation held, Unity stops reporting progress at 0.9 until allowSceneActivation
        // is set. That is why the loop below treats 0.9 as the point where loading is done.
        asy.allowSceneActivation = false;

        // Holds the last whole percentage sent to the bar, so a new tween starts only when
        // progress gains at least one point.
        int percent = 0;
        while (!asy.isDone)
        {
            loadingCounterTime += Time.deltaTime;

            // Once loading reaches 0.9, the bar is animated to 0.98 over 1s before the scene is
            // activated, so the bar visibly fills; a load slower than 2s skips this.
            if (asy.progress >= 0.9f)
            {
                if (isStartActiveScene)
                {
                    asy.allowSceneActivation = true;
                }
                else
                {
                    // The fill animation only starts if the 0.9 mark is reached within 2s of the
                    // load starting, and then isStartActiveScene is set by its completion. A
                    // slower load is activated at once.
                    if (loadingCounterTime < 2f && !isStartAnim)
                    {
                        isStartAnim = true;
                        progressBar.DOKill();
                        progressBar.DOFillAmount(0.98f, 1f).OnComplete(() =>
                        {
                            isStartActiveScene = true;
                        });
                    }
                    else if (!isStartAnim)
                    {
                        isStartActiveScene = true;
                    }
                }
            }
            else
            {
                // For progress 0.456 this gives 45. The bar tweens to 0.456 over 0.3s only if 45
                // is above the last percentage sent.
                int progressPercentage = (int)(asy.progress * 100);
                if (percent < progressPercentage && progressBar != null)
                {
                    percent = progressPercentage;
                    progressBar.DOKill();
                    progressBar.DOFillAmount(asy.progress, 0.3f);
                }
            }

            yield return null;
        }

        // Đảm bảo Load tới 100
        progressBar.DOKill();
        progressBar.DOFillAmount(1f, 0.1f);
        if (bgProgressBar != null)
        {
            bgProgressBar.DOFade(0f, 0.1f);
        }
        progressBar.DOFade(0f, 0.1f).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }

            if (canvas != null)
            {
                // The overlay survives the scene change, so its canvas takes the main camera of
                // the newly loaded scene.
                canvas.worldCamera = Camera.main;
            }
        });
        // This is cleared before the 0.1s fade finishes, so a new StartScene can begin while the
        // previous callback is still pending.
        isLoading = false;

        yield return null;
    }

    public void ShowLoadingBar() 
    {
        // Zero-length fades put both images back to full opacity after the fade-out at the end of
        // IELoad.
        bgProgressBar.DOFade(1f, 0f);
        progressBar.DOFade(1f, 0f);
        progressBar.fillAmount = 0f;
    }

    public void SetActivePanelLoading(bool active) 
    {
        panelLoading.SetActive(active);
    }
}
