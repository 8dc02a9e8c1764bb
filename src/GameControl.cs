/*
 * Runs one level of a pair-matching board game: it checks the selected pair, removes matches,
 * tracks score, stars, win and game over, and looks for a move to suggest. CheckEat is the main
 * path: when a match is found, both cells are cleared from MatrixItemControl's matrix, the items
 * are animated away, the board moves according to the level's TypeMove, and a new suggestion
 * search follows. When no move is left, Swap rearranges the board and searches again. The win,
 * game-over and pause flags live here, and the click locks are kept in EventControl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControl : MonoBehaviour
{
    public static GameControl Instance;
    private bool isWin = false;
    private bool isGameOver;
    private bool isPause;
    private int countItem;
    private int starOfLevel;
    private int scoreOfLevel;

    public Pair pair;

    public float timeDelay;

    TypeMove typeMove;

    public ArrayList listSuggest;

    bool isCallContinueGame = false;

	#region 
	public int CountItem
	{
		get
		{
			return countItem;
		}

		set
		{
			countItem = value;
		}
	}
    void Awake()
    {
        Instance = this;
		// Each new scene starts with both click locks released.
		EventControl.Reset ();
    }

    void Start()
    {
        // One item per cell; a 4 x 6 level starts at 24 and reaches 0 after 12 matched pairs.
        CountItem = GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalRow * GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalColumn;
        typeMove = GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].typeMove;
    }

    public bool IsWin
    {
        get
        {
            return isWin;
        }

        set
        {
            isWin = value;
        }
    }

    public bool IsGameOver
    {
        get
        {
            return isGameOver;
        }

        set
        {
            isGameOver = value;
        }
    }

    public bool IsPause
    {
        get
        {
            return isPause;
        }

        set
        {
            isPause = value;
        }
    }
	#endregion

	public void StartCountDownTime()
	{
		GameUIControl.Instance.StartCountDownTime (GameConfig.Instance.levels [GameConfig.Instance.LevelCurrent - 1].time);
    }

    public void Win ()
	{
		DEBUG.Log ("WIN", "Win");
		GameConfig.Instance.SetLevelUp ();

		GameUIControl.Instance.RemoveCountDownTime ();

        CalculatorStar (GameUIControl.Instance.GetAmount ());
		GameConfig.Instance.GetLevelDataCurrent ().Score = scoreOfLevel;
        PopupControl.Instance.ShowPopup (TypePopup.WIN, starOfLevel, scoreOfLevel);
	}

	public void CheckEat()
	{
        if (IsWin)
        {
            return;
        }
		// A null result means the two selected items do not form a match.
		ArrayList listEat = CheckEatControl.CheckEat (MatrixItemControl.Instance.matrixItem, pair.GetPairPoint());
		Effects.Instance.HideEffectItemSelect ();
        if (listEat != null)
        {
            EffectsSound.Instance.Match();
            // Clears the matrix and may set isWin before the animations run, so the callback below
            // can read the result.
            RemoveItemInMatrixItem(pair);
            RemoveItem(pair, listEat, () =>
            {
                // The callback belongs to the first item's removal only, so Win runs one second
                // after that animation ends.
                if (isWin)
                {
                    StartCoroutine(Utillib.Instance.WaitSecond(1, Win));
                }

            });
            pair.Reset();
			MoveItem (typeMove, () => {
				StartCoroutine(CallSearchSuggest());
			});

        }
        else
        {
            // No match: the selection is dropped without a score.
            pair.Clear(null);
        }  
    }
    public IEnumerator CallSearchSuggest()
    {
        // This method has no yield, so SearchSuggest runs as soon as it is called, before
        // StartCoroutine receives the zero-second wait.
        SearchSuggest();
        return Utillib.Instance.WaitSecond(0, null);
    }

    public void RemoveItemInMatrixItem(Pair pair)
	{
		DEBUG.Log ("RemoveItemInMatrixItem", "item first = " + MatrixItemControl.Instance.matrixItem [pair.first.rowIndex, pair.first.columnIndex]);
		DEBUG.Log ("RemoveItemInMatrixItem", "item second = " + MatrixItemControl.Instance.matrixItem [pair.second.rowIndex, pair.second.columnIndex]);
		DEBUG.Log ("RemoveItemInMatrixItem", "pair.first.rowIndex = " + pair.first.rowIndex);
		DEBUG.Log ("RemoveItemInMatrixItem", "pair.first.columnIndex = " + pair.first.columnIndex);
		DEBUG.Log ("RemoveItemInMatrixItem", "pair.second.rowIndex = " + pair.second.rowIndex);
		DEBUG.Log ("RemoveItemInMatrixItem", "pair.second.columnIndex = " + pair.second.columnIndex);
		DEBUG.Log ("RemoveItemInMatrixItem", "");
		// The flag is set on each item before its cell is nulled, since the reference is lost
		// after that.
		MatrixItemControl.Instance.matrixItem [pair.first.rowIndex, pair.first.columnIndex].isRemove = true;
		MatrixItemControl.Instance.matrixItem [pair.second.rowIndex, pair.second.columnIndex].isRemove = true;
		MatrixItemControl.Instance.matrixItem [pair.first.rowIndex, pair.first.columnIndex] = null;
		MatrixItemControl.Instance.matrixItem [pair.second.rowIndex, pair.second.columnIndex] = null;
		CountItem -= 2;
		if (CountItem <= 0) {
			isWin = true;
			DEBUG.Log ("ITEM", "Win");
		}
	}


	/// <summary>
	/// Removes a matched pair with effects and scoring; the matrix must already be cleared by
	/// RemoveItemInMatrixItem.
	/// </summary>
	public void RemoveItem(Pair pair, ArrayList list, MyTween.CallBack onRemoveCompleted)
	{
        Item a = pair.first.GetComponent<Item>();
        Item b = pair.second.GetComponent<Item>();
		Effects.Instance.MoveItem (a, b, list);
        // Uses the same amount that CalculatorStar grades: 0.5 shows 500 on the items and adds
        // 1000 to the score.
        int score = (int) (1000 * GameUIControl.Instance.GetAmount());
        Effects.Instance.ShowTextScore(a, b, score);
        AddScore(score*2);
        Effects.Instance.Remove(a.gameObject, onRemoveCompleted);
        Effects.Instance.Remove(b.gameObject, null);
    }

    public bool SearchSuggest()
    {
        if (isWin || isGameOver)
        {
            return false;
        }
        listSuggest = CheckEatControl.ExistEat(MatrixItemControl.Instance.matrixItem);
        // A usable suggestion needs at least two points, the two ends of the path.
        if (listSuggest != null && listSuggest.Count >= 2)
        {
            DEBUG.Log("SUGGEST", "List suggest");
            CheckEatControl.LogDebugListEat(listSuggest, "SUGGEST");
            return true;
        }
        else
        {
            // With no possible match the board is swapped, and Swap's callback searches again, so
            // this repeats until a match exists or the game ends.
            Swap();
            DEBUG.LogError("SUGGEST", "Failed, start Swap");
            return false;
        }
    }

    public void Swap()
    {
        if (isWin || isGameOver)
        {
            return;
        }
        DEBUG.Log("SWAp", "Start swap");
        EffectsSound.Instance.BoosterSwap();
        MatrixItemControl.Instance.Swap(() =>
        {
            StartCoroutine(CallSearchSuggest());
        });
    }

    public void GameOver()
    {
        if (IsGameOver || isWin)
            return;
        IsGameOver = true;
        EventControl.isLockedClickOnItem = true;
        // The continue offer appears only once per level and only when a rewarded video is ready.
        if (isCallContinueGame || (!AdsGameManager.Instance.IsReadyVideoReward()))
        {
            PopupControl.Instance.ShowPopup(TypePopup.FAILED, 0, 0);
        }
        else
        {
            PopupControl.Instance.ShowPopupContinue(() =>
            {
                ContinueGame();
            }, () =>
            {
                PopupControl.Instance.ShowPopup(TypePopup.FAILED, 0, 0);
            });
        }
    }

    void ContinueGame()
    {
        // Guards against the continue callback firing twice.
        if (isCallContinueGame)
        {
            return;
        }
        isCallContinueGame = true;
        IsGameOver = false;
        IsWin = false;

        EventControl.isLockedClickOnItem = false;
        EventControl.isLockedClickOnGameUIControl = false;
        // The player gets 30 more seconds, and because the flag stays set, a second game over goes
        // straight to the failed popup.
        GameUIControl.Instance.StartCountDownTimeForContinue(30);
    }

    public void CalculatorStar(float amount)
    {
        // Checked from the highest threshold down: 0.35 gives 2 stars, and anything under 0.2
        // gives 0.
        starOfLevel = 0;
        if (amount >= 0.5f)
        {
            starOfLevel = 3;
        }
        else if (amount >= 0.3f)
        {
            starOfLevel = 2;
        }
        else if (amount >= 0.2f)
        {
            starOfLevel = 1;
        }
    }

    public int StarOfLevel
    {
        get
        {
            return starOfLevel;
        }

        set
        {
            starOfLevel = value;
        }
    }

    public int ScoreOfLevel
    {
        get
        {
            return scoreOfLevel;
        }

        set
        {
            scoreOfLevel = value;
        }
    }

    public void AddScore(int scoreAdd)
    {
        // Points earned after game over are dropped and the score text is left unchanged.
        if (!isGameOver)
        {
            scoreOfLevel += scoreAdd;
            GameUIControl.Instance.UpdateTextScore(scoreOfLevel);
        }
    }

	public void ItemClick(Item item)
	{
        EffectsSound.Instance.ItemClick();
        pair.Add (item);
	}

    public void ShowSuggest()
    {
        if (listSuggest != null && listSuggest.Count >= 2)
        {
            EventControl.isLockedClickOnGameUIControl = true;
            Point pointFirst = (Point)listSuggest[0];
            // Uses the first and last points of the suggestion path as the two items to select.
            Point pointSecond = (Point)listSuggest[listSuggest.Count - 1];
            if (MatrixItemControl.Instance.matrixItem[pointFirst.rowIndex, pointFirst.columnIndex] != null
                && MatrixItemControl.Instance.matrixItem[pointSecond.rowIndex, pointSecond.columnIndex] != null)
            {
                pair.Add(MatrixItemControl.Instance.matrixItem[pointFirst.rowIndex, pointFirst.columnIndex]);
                pair.Add(MatrixItemControl.Instance.matrixItem[pointSecond.rowIndex, pointSecond.columnIndex]);
            }
            else
            {
                DEBUG.Log("ShowSuggest", "ShowSuggest item = null");
            }

            // Blocks UI clicks for 0.4 seconds while the suggested pair is being selected.
            StartCoroutine(Utillib.Instance.WaitSecond(0.4f, () =>
			    {
				    EventControl.isLockedClickOnGameUIControl = false;
			    }
            ));
        }
    }

    public void MoveItem(TypeMove typeMove, MyTween.CallBack callBack)
	{
		// Boards with no movement call back at once, so the suggestion search still follows.
		if (typeMove == TypeMove.NO_MOVE) {
			callBack ();
			return;
		}
		MatrixItemControl.Instance.MoveItem (typeMove, callBack);
	}

    void OnDestroy()
    {
        // Cleared without checking identity, unlike GameConfig.
        Instance = null;
    }

}
