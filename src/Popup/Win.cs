/*
 * Runs the win popup. InitForShow hides the stars, the score and all five buttons by setting zero
 * alpha and zero scale. StartAnimWin then reveals the earned stars one after another, stretches in
 * the score, pops in the menu, next and replay buttons, and shows the two booster buttons only if
 * a rewarded video is ready. Each button handler plays a click tween first. Menu, next and replay
 * then go through an interstitial ad, while the booster buttons go through a rewarded video that
 * adds one suggest or swap booster.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Popup
{
    public class Win : MonoBehaviour
    {
        public Image[] star;
        public GameObject btnMenuWin;
        public GameObject btnNextWin;
        public GameObject btnReplayWin;
        public Text txtScoreWin;
        public GameObject btnX2SearchWin;
        public GameObject btnX2SwapWin;

        public Text txtGetBooster;

        public Text txtBtnSearch;
        public Text txtBtnSwap;

        /// <summary>
        /// Caches the search label's original text as a format template; while it is empty,
        /// InitTextButton has not run yet, so the formatting happens only once.
        /// </summary>
        private string _saveTextBtnSearchSwap = string.Empty;
        
        public void InitForShow()
        {
            for(int i = 0; i < star.Length; i++)
                star[i].color = new Color(star[i].color.r, star[i].color.g, star[i].color.b, 0);
            txtScoreWin.text = string.Empty;
            btnMenuWin.transform.localScale = new Vector2(0, 0);
            btnNextWin.transform.localScale = new Vector2(0, 0);
            btnReplayWin.transform.localScale = new Vector2(0, 0);

            btnX2SearchWin.transform.localScale = new Vector2(0, 0);
            btnX2SwapWin.transform.localScale = new Vector2(0, 0);
        }

        public void InitTextButton()
        {
            if (_saveTextBtnSearchSwap.Length == 0)
            {
                _saveTextBtnSearchSwap = txtBtnSearch.text;
                // Both labels are built from the search label's template, with 1 filled into its
                // placeholder.
                txtBtnSearch.text = string.Format(_saveTextBtnSearchSwap, 1);
                txtBtnSwap.text = string.Format(_saveTextBtnSearchSwap, 1);
            }
        }
        public void MenuWinClick(GameObject item)
        {
            
            MyTween.AnimButtonClickScaleUpToDown(item, () =>
            {
                GameConfig.Instance.LevelCurrent = GameConfig.Instance.GetLevelSave();
                // The same callback is passed for both outcomes, so the game returns to the menu
                // whether or not the ad plays.
                AdsGameManager.Instance.ShowInterstitial(PopupControl.Instance.BackMenu, PopupControl.Instance.BackMenu);
            });
            
        }

        public void NextWinClick(GameObject item)
        {
            
            MyTween.AnimButtonClickScaleUpToDown(item, () =>
            {
                GameConfig.Instance.LevelCurrent = GameConfig.Instance.GetLevelSave();
                DEBUG.Log("NextWinClick", "GameConfig.Instance.LevelCurrent = " + GameConfig.Instance.LevelCurrent);
                // Once the saved level reaches 25 (for example, exactly 25), the win-all popup
                // opens instead of the ad and the next level.
                if (GameConfig.Instance.LevelCurrent >= 25)
                {
                    PopupControl.Instance.ShowWinAll();
                }else{
                    AdsGameManager.Instance.ShowInterstitial(PopupControl.Instance.StartNewGame, PopupControl.Instance.StartNewGame);    
                }
                
            });
            
            
        }

        public void ReplayWinClick(GameObject item)
        {
            MyTween.AnimButtonClickScaleUpToDown(item, () =>
            {
                AdsGameManager.Instance.ShowInterstitial(PopupControl.Instance.StartNewGame, PopupControl.Instance.StartNewGame);
            });
            
            
        }
        public void X2SearchWinClick(GameObject item)
        {
            
            MyTween.AnimButtonClickScaleUpToDown(item, () =>
            {
                // The second callback is empty, so closing the video without the reward changes
                // nothing.
                AdsGameManager.Instance.ShowVideoReward(() =>
                {
                    Database.Instance.SuggestCount += 1;
                    ShowTextGetBooster(btnX2SearchWin.transform.position);
                    // Deactivating the button stops a second claim, and nothing in this class
                    // turns it back on.
                    btnX2SearchWin.SetActive(false);
                    GameUIControl.Instance.UpdateTextBooster();
                }, () =>
                {
                });
            });
            
        }
        public void X2SwapWinClick(GameObject item)
        {
            MyTween.AnimButtonClickScaleUpToDown(item, () =>
            {
                AdsGameManager.Instance.ShowVideoReward(() =>
                {
                    Database.Instance.SwapCount += 1;
                    ShowTextGetBooster(btnX2SwapWin.transform.position);
                    btnX2SwapWin.SetActive(false);
                    GameUIControl.Instance.UpdateTextBooster();
                }, () =>
                {
                });
            });
            
        }
        public void ShowTextGetBooster(Vector2 positionStart)
        {
            txtGetBooster.transform.position = positionStart;
            // Alpha is set back to 1 at once because the previous run faded the text to 0.
            txtGetBooster.DOFade(1, 0);
            txtGetBooster.gameObject.SetActive(true);
            // Over one second the text rises 3 units while fading to 0, then it is deactivated.
            txtGetBooster.transform.DOMoveY(positionStart.y + 3, 1).OnComplete(() =>
            {
                txtGetBooster.gameObject.SetActive(false);
            });
            txtGetBooster.DOFade(0, 1);
        }
        public void StartAnimWin(int totalStar, int score)
        {
            float time = 0.2f;
            // totalStar must not exceed star.Length. Star i starts after 0.2 + 0.3·i seconds, so
            // three stars start at 0.2, 0.5 and 0.8, leaving time at 1.1.
            for (int i = 0; i < totalStar; i++)
            {
                // Each star starts at 20 times its size and shrinks to 1 while fading in; its
                // DOTweenAnimation plays only after the shrink ends.
                star[i].transform.localScale = new Vector2(20, 20);
                star[i].DOFade(1, 0.5f).SetDelay(time);
                var doTween = star[i].gameObject.GetComponent<DOTweenAnimation>();
                star[i].transform.DOScale(1, 0.5f).SetDelay(time).SetEase(Ease.InCubic).OnComplete(() =>
                {
                    doTween.DOPlay();
                });
                time += 0.3f;
            }
            // Scale Y of 0 hides the score until it stretches in. With three stars the score
            // starts at 1.6 s and the three buttons at 2.0 s.
            txtScoreWin.transform.localScale = new Vector2(1, 0);
            txtScoreWin.text = "Score : " + score;
            time += 0.5f;
            txtScoreWin.transform.DOScaleY(1, 0.4f).SetEase(Ease.InCubic).SetDelay(time);
            time += 0.4f;
            btnMenuWin.transform.DOScale(1, 0.4f).SetEase(Ease.InCubic).SetDelay(time);
            btnNextWin.transform.DOScale(1, 0.4f).SetEase(Ease.InCubic).SetDelay(time);
            btnReplayWin.transform.DOScale(1, 0.4f).SetEase(Ease.InCubic).SetDelay(time);

            // Without a ready video the booster buttons keep the zero scale set by InitForShow;
            // with one they appear at 2.4 s after three stars.
            if (AdsGameManager.Instance.IsReadyVideoReward())
            {
                time += 0.4f;
                var doTweenAnimationSearch = btnX2SearchWin.gameObject.GetComponent<DOTweenAnimation>();
                btnX2SearchWin.transform.DOScale(1, 0.4f).SetEase(Ease.InCubic).SetDelay(time).OnComplete(() =>
                {
                    doTweenAnimationSearch.DOPlay();
                });
                var doTweenAnimationSwap = btnX2SwapWin.gameObject.GetComponent<DOTweenAnimation>();
                btnX2SwapWin.transform.DOScale(1, 0.4f).SetEase(Ease.InCubic).SetDelay(time).OnComplete(() =>
                {
                    doTweenAnimationSwap.DOPlay();
                });
            }
        }
    }
}
