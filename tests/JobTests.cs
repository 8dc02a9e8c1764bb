using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job, through the host.</summary>
public class JobTests
{
    [Fact]
    public void Start_LoadsHomeSceneWithTheLoadingSceneKept()
    {
        Play.Start();

        Assert.True(HomeControl.Instance != null);
        Assert.Equal(1f, LoadScene.Instance.progressBar.fillAmount);
        Assert.True(GameConfig.Instance != null && Database.Instance != null && EffectsSound.Instance != null);
        Assert.True(UnityAds.Instance != null && AdMobAds.Instance != null && PurchaserManager.Instance != null);
    }

    [Fact]
    public void Win_SavesTheLevelUpStarsAndScore()
    {
        Play.StartLevel();
        Play.WinLevel();

        Assert.Equal(2, GameConfig.Instance.GetLevelSave());
        Assert.True(PopupControl.Instance.popupWin.gameObject.activeSelf);
        Assert.Equal(GameControl.Instance.ScoreOfLevel, GameConfig.Instance.levels[0].Score);
        Assert.Equal("Score : " + GameControl.Instance.ScoreOfLevel, PopupControl.Instance.popupWin.txtScoreWin.text);
    }
}
