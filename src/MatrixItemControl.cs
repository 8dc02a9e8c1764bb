/*
 * Builds and moves the item grid for the current level. Start makes a padded grid with the level's
 * rows and columns plus a one-cell border on every side, and fills the inner cells with paired
 * values from RandomMatrix. It instantiates one prefab per cell under a GridLayoutGroup. When
 * OnInstantiateFinal runs, the laid-out positions go into matrixVector, the border items are
 * destroyed and the inner items are revealed. matrixItem holds the live Item for each cell, with
 * null for empty or border cells. Swap and the Move methods keep matrixItem and each item's
 * rowIndex and columnIndex in step while tweening items to stored positions.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MatrixItemControl : MonoBehaviour, Interface.OnItem
{
    public static MatrixItemControl Instance;

    [SerializeField] public Camera mainCamera;

    [SerializeField] public float widthItem;
    [SerializeField] public float heightItem;
    [SerializeField] public GameObject itemPrefab;
    [SerializeField] public GameObject rootView;
    [SerializeField] public UnityEngine.UI.GridLayoutGroup gridLayoutGroup;

    /// <summary>
    /// Indexed [row, column] over the padded grid. The border cells are null once
    /// OnInstantiateFinal has run.
    /// </summary>
    [SerializeField] public Item[,] matrixItem;
    /// <summary>
    /// World positions captured once from the layout, one per padded cell. Every move and swap
    /// tween targets these.
    /// </summary>
    [SerializeField] public Vector2[,] matrixVector;

    [SerializeField] public float durationMove;

    private void Awake()
    {
        Instance = this;
        // The cell size is read from the prefab's RectTransform so the grid cells match the prefab
        // exactly.
        RectTransform rectTransform = itemPrefab.gameObject.GetComponent<RectTransform>();
        Rect rect = rectTransform.rect;
        widthItem = rect.width;
        heightItem = rect.height;

        Debug.Log("widthItem = " + widthItem);
        Debug.Log("heightItem = " + heightItem);
    }

    void Start()
    {
        // The +2 adds a border row and column on each side, and LevelCurrent is 1-based. A 6 x 8
        // level gives TotalRow 8 and TotalColumn 10.
        GameConfig.Instance.TotalRow = GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalRow + 2;
        GameConfig.Instance.TotalColumn = GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalColumn + 2;

        Vector2 spacing = gridLayoutGroup.spacing;
        // Each column counts one spacing, so 10 columns of width 100 with spacing 5 give a width
        // of 10 x 100 + 5 x 10 = 1050.
        float widthRootView = (GameConfig.Instance.TotalColumn * widthItem) + ((spacing.x) * GameConfig.Instance.TotalColumn);
        float heightRootView = (GameConfig.Instance.TotalRow * heightItem) + ((spacing.y) * GameConfig.Instance.TotalRow);

        matrixItem = new Item[GameConfig.Instance.TotalRow, GameConfig.Instance.TotalColumn];
        matrixVector = new Vector2[GameConfig.Instance.TotalRow, GameConfig.Instance.TotalColumn];
        Debug.Log(" gridLayoutGroup.spacing = " + spacing);
        Debug.Log("widthRootView = " + widthRootView);
        Debug.Log("heightRootView = " + heightRootView);

        rootView.GetComponent<RectTransform>().sizeDelta = new Vector2(widthRootView, heightRootView);
        gridLayoutGroup.cellSize = new Vector2(widthItem, heightItem);

        InitMatrixItem();

        // The number of distinct values is the theme's item count capped by the level's maxItem. A
        // theme with 20 items and maxItem 12 uses 12.
        int totalItem = Theme.Instance.GetTotalItemOfThemeCurrent();
        int maxItem = GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].maxItem;
        if (maxItem < totalItem) 
        {
            totalItem = maxItem;
        }

        // Passes the level's own rows and columns, not the padded ones. If the check fails, no
        // items are created and only an error is logged.
        bool isCondition = CheckConditionMatrixAndTheme(
            GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalRow,
            GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalColumn,
            totalItem
            );

        if (isCondition)
        {
            int[,] matrix = RandomMatrix(
            GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalRow,
            GameConfig.Instance.levels[GameConfig.Instance.LevelCurrent - 1].totalColumn,
            totalItem
            );

            CreateMatrix(matrix);
        }
        else
        {
            DEBUG.Log("ERROR", "Check isCondition = false");
        }
    }

    /// <summary>
    /// Instantiates an item for every padded cell in row-major order so the GridLayoutGroup places
    /// them in sequence. Inner cells take their value from matrix offset by one, because matrix has
    /// no border. Border items get no index; they only hold layout slots so their positions can be
    /// recorded.
    /// </summary>
    private void CreateMatrix(int[,] matrix)
    {
        for (int row = 0; row < GameConfig.Instance.TotalRow; row++)
        {
            for (int col = 0; col < GameConfig.Instance.TotalColumn; col++)
            {
                GameObject go = Instantiate(itemPrefab, rootView.transform, false);
                Item item = go.GetComponent<Item>();
                if (row == 0 || row == GameConfig.Instance.TotalRow -1 || col == 0 || col == GameConfig.Instance.TotalColumn - 1)
                {
                    // Phần tử biên
                }
                else 
                {
                    int valueItem = matrix[row - 1, col - 1];
                    item.SetIndex(row, col, valueItem);
                }

                // Only the last item gets this control as its Interface.OnItem listener, so
                // OnInstantiateFinal is reached through that one item, not once per item.
                if (row == GameConfig.Instance.TotalRow - 1 && col == GameConfig.Instance.TotalColumn - 1)
                {
                    Debug.Log("Phần tử cuối cùng được khởi tạo");
                    item.SetOnItem(this);
                }

                matrixItem[row, col] = item;
            }
        }
    }

    public void OnInstantiateFinal()
    {

        // The layout group is disabled before positions are read, so it no longer repositions the
        // items that the tweens move later.
        gridLayoutGroup.enabled = false;

        for (int row = 0; row < GameConfig.Instance.TotalRow ; row++)
        {
            for (int col = 0; col < GameConfig.Instance.TotalColumn ; col++)
            {
                Vector2 p = matrixItem[row, col].gameObject.transform.position;
                matrixVector[row, col] = p;

                if (row == 0 || row == GameConfig.Instance.TotalRow - 1 || col == 0 || col == GameConfig.Instance.TotalColumn - 1)
                {
                    // Tweens on a border item are killed before it is destroyed, so none keep
                    // running on a destroyed object.
                    matrixItem[row, col].gameObject.transform.DOKill();
                    Destroy(matrixItem[row, col].gameObject);
                    matrixItem[row, col] = null;
                }
            }
        }

        // A board with no move is reshuffled by SearchSuggest, and is revealed all the same.
        GameControl.Instance.SearchSuggest();
        // The reveal starts 0.5s after the board is set up.
        StartCoroutine(Utillib.Instance.WaitSecond(0.5f, AnimationShowMatrixItem));
    }

    public void AnimationShowMatrixItem()
    {
        // Reveals the inner items in random order without repeats by drawing from a shrinking list
        // of cells. Each item scales to 1 over 0.2s, and each draw adds 0.01s to the shared
        // GameControl.timeDelay. With 48 inner cells the delays span timeDelay to timeDelay +
        // 0.47. The target popup, and then the countdown, start 0.2s after the last delay.
        ArrayList listPoint = new ArrayList();
        for (int i = 1; i < GameConfig.Instance.TotalRow - 1; i++)
        {
            for (int j = 1; j < GameConfig.Instance.TotalColumn - 1; j++)
            {
                listPoint.Add(new Point(i, j));
            }
        }

        for (int point = listPoint.Count - 1; point > -1; point--)
        {
            int indexRandom = Utillib.Instance.random.Next(0, point + 1);
            Point p = (Point)listPoint[indexRandom];
            listPoint.RemoveAt(indexRandom);
            matrixItem[p.rowIndex, p.columnIndex].transform.DOScale(1f, 0.2f).SetDelay(GameControl.Instance.timeDelay);
            GameControl.Instance.timeDelay += 0.01f;
        }

        StartCoroutine(Utillib.Instance.WaitSecond(GameControl.Instance.timeDelay + 0.2f, () =>
        {
            PopupControl.Instance.ShowTarget(() =>
            {
                GameControl.Instance.StartCountDownTime();
            });
        }));

        // Item clicks are unlocked as soon as the reveal tweens are scheduled, before they finish
        // playing.
        EventControl.isLockedClickOnItem = false;
    }

    private void InitMatrixItem()
    {
        for (int i = 0; i < GameConfig.Instance.TotalRow; i++)
        {
            for (int j = 0; j < GameConfig.Instance.TotalColumn; j++)
            {
                matrixItem[i, j] = null;
            }
        }
    }

    /// <summary>
    /// Returns true only when rows x columns is even, so every value can be placed in pairs;
    /// totalItem and surplus are only logged. A totalItem of 0 throws DivideByZeroException in the
    /// logging before the check runs.
    /// </summary>
    public bool CheckConditionMatrixAndTheme(int TotalRow, int TotalColumn, int totalItem)
    {
        int total = TotalRow * TotalColumn;
        int surplus = (int) total / 2;

        DEBUG.Log("CheckConditionMatrixAndTheme", "total = " + total);
        DEBUG.Log("CheckConditionMatrixAndTheme", "surplus = " + surplus);
        DEBUG.Log("CheckConditionMatrixAndTheme", "totalItem = " + totalItem);
        DEBUG.Log("CheckConditionMatrixAndTheme", "total % 2 = " + total % 2);
        DEBUG.Log("CheckConditionMatrixAndTheme", "surplus % totalItem = " + surplus % totalItem);
        if (total % 2 == 0)
        {
            DEBUG.Log("CheckConditionMatrixAndTheme", "Check Condition Ok");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Draws two distinct random cells at a time and gives both the same value, cycling values from
    /// 0 to totalItem - 1. For 4 x 4 with totalItem 3, the 8 pairs get 0,1,2,0,1,2,0,1, so values 0
    /// and 1 fill three pairs and 2 fills two. An even cell count is required, because the second
    /// draw needs at least one cell left.
    /// </summary>
    public int [,] RandomMatrix(int TotalRow, int TotalColumn, int totalItem)
    {
        DEBUG.Log("RandomMatrix", "Start RandomMatrix");
        int[,] matrix = new int[TotalRow, TotalColumn];

        ArrayList listPoint = new ArrayList();
        for (int totalRow = 0; totalRow < TotalRow; totalRow++)
        {
            for (int totalColumn = 0; totalColumn < TotalColumn; totalColumn++)
            {
                listPoint.Add(new Point(totalRow, totalColumn));
            }
        }

        int count = listPoint.Count;
        DEBUG.Log("RandomMatrix", "listPoint.Count = " + count);


        int valueRandom = 0;
        while (count > 0)
        {
            int index1 = Utillib.Instance.random.Next(0, count);
            Point point1 = (Point)listPoint[index1];
            listPoint.RemoveAt(index1);
            count--;

            // count has already been decremented, so this draw picks only from the cells still
            // left and can never pick point1 again.
            int index2 = Utillib.Instance.random.Next(0, count);
            Point point2 = (Point)listPoint[index2];
            listPoint.RemoveAt(index2);
            count--;

            matrix[point1.rowIndex, point1.columnIndex] = valueRandom;
            matrix[point2.rowIndex, point2.columnIndex] = valueRandom;

            valueRandom++;

            if (valueRandom >= totalItem) 
            {
                valueRandom = 0;
            }
        }

        return matrix;
    }

    /// <summary>
    /// Locks game UI clicks, then swaps remaining items in pairs and tweens them. Unlocks and calls
    /// onSwapCompleted after duration + 0.2s; onSwapCompleted is called unconditionally, so it must
    /// be non-null. With exactly four items, only the first two found in row-major order trade
    /// places.
    /// </summary>
    public void Swap(MyTween.CallBack onSwapCompleted) 
    {
        EventControl.isLockedClickOnGameUIControl = true;
        float duration = 0.4f;
        ArrayList listMatrixItem = GetListMatrixItem();
        if (listMatrixItem != null)
        {
            if (listMatrixItem.Count == 4)
            {
                Item item1 = (Item)listMatrixItem[0];
                Item item2 = (Item)listMatrixItem[1];

                Swap(item1, item2, duration);
            }
            else
            {
                // Each pass removes two items, one after the extra i-- and one after the loop's
                // own. In an even-sized list, every item is swapped exactly once with a random
                // partner.
                for (int i = listMatrixItem.Count - 1; i > -1; i--)
                {
                    int index1 = Utillib.Instance.random.Next(0, i + 1);
                    Item item1 = (Item)listMatrixItem[index1];
                    listMatrixItem.RemoveAt(index1);
                    i--;

                    int index2 = Utillib.Instance.random.Next(0, i + 1);
                    Item item2 = (Item)listMatrixItem[index2];
                    listMatrixItem.RemoveAt(index2);

                    Swap(item1, item2, duration);
                }
            }
        }
        StartCoroutine(Utillib.Instance.WaitSecond(duration + 0.2f, () =>
        {
            EventControl.isLockedClickOnGameUIControl = false;
            onSwapCompleted();
        }));
    }

    /// <summary>
    /// Exchanges the cells of two items and tweens each to the other's stored position. item1's old
    /// position and indices are saved first because item1's indices are overwritten before item2
    /// needs them.
    /// </summary>
    private void Swap(Item item1, Item item2, float duration)
    {
        Vector2 v1 = matrixVector[item1.rowIndex, item1.columnIndex];
        Point p1 = new Point(item1.rowIndex, item1.columnIndex);

        item1.transform.DOMove(matrixVector[item2.rowIndex, item2.columnIndex], 0.4f);
        item1.rowIndex = item2.rowIndex;
        item1.columnIndex = item2.columnIndex;
        matrixItem[item1.rowIndex, item1.columnIndex] = item1;

        item2.transform.DOMove(v1, duration);
        item2.rowIndex = p1.rowIndex;
        item2.columnIndex = p1.columnIndex;
        matrixItem[item2.rowIndex, item2.columnIndex] = item2;
    }

    private ArrayList GetListMatrixItem()
    {
        ArrayList listMatrixItem = new ArrayList();
        for (int rowIndex = 0; rowIndex < GameConfig.Instance.TotalRow; rowIndex++)
        {
            for (int columnIndex = 0; columnIndex < GameConfig.Instance.TotalColumn; columnIndex++)
            {
                if (matrixItem[rowIndex, columnIndex] != null) 
                {
                    listMatrixItem.Add(matrixItem[rowIndex, columnIndex]);
                }
            }
        }
        return listMatrixItem;
    }

    /// <summary>
    /// Locks item clicks until the chosen move's callback has run. A typeMove not handled in the
    /// switch leaves endBack uncalled, so clicks stay locked.
    /// </summary>
    public void MoveItem(TypeMove typeMove, MyTween.CallBack callBack)
    {
        EventControl.isLockedClickOnItem = true;

        MyTween.CallBack endBack = () =>
        {
            if (callBack != null)
            {
                callBack();
            }

            EventControl.isLockedClickOnItem = false;
        };

        switch (typeMove)
        {
            case TypeMove.LEFT:
                // Scans inner columns 1 to TotalColumn - 2, because the end index is exclusive,
                // and keeps the border columns out of the compaction.
                MoveLeft(endBack, 1, GameConfig.Instance.TotalColumn - 1);
                break;
            case TypeMove.RIGHT:
                MoveRight(endBack, GameConfig.Instance.TotalColumn - 2, 0);
                break;
            case TypeMove.BOTTOM:
                MoveBottom(endBack, GameConfig.Instance.TotalRow - 2, 0);
                break;
            case TypeMove.TOP:
                MoveTop(endBack, 1, GameConfig.Instance.TotalRow - 1);
                break;
            case TypeMove.CENTER_TO_LEFT_RIGHT:
                MoveCenterToLeftRight(endBack);
                break;
            case TypeMove.CENTER_TO_TOP_BOTTOM:
                MoveCenterToTopBottom(endBack);
                break;
            case TypeMove.LEFT_RIGHT_TO_CENTER:
                MoveLeftRightToCenter(endBack);
                break;
            case TypeMove.TOP_BOTTOM_TO_CENTER:
                MoveTopBottomToCenter(endBack);
                break;
        }
    }

    /// <summary>
    /// For each inner row, compacts items toward lower columns. count holds the empty cells passed
    /// so far, and each later item moves left by that many. Row [null, A, null, B] in columns 1 to
    /// 4 becomes [A, B, null, null]: A moves by 1, and B moves by 2 to column 2.
    /// </summary>
    private void MoveLeft(MyTween.CallBack callBack, int columnIndexStart, int columnIndexEnd)
    {
        for (int row = 1; row < GameConfig.Instance.TotalRow - 1; row++)
        {
            int count = 0;
            for (int col = columnIndexStart; col < columnIndexEnd; col++)
            {
                Item item = matrixItem[row, col];

                if (item == null)
                {
                    count++;
                }
                else if (item != null && count > 0)
                {
                    matrixItem[row, col] = null;

                    // The new column is computed from the item's stored columnIndex, so that index
                    // must match the cell the item occupies.
                    int columnIndex = item.columnIndex - count;
                    matrixItem[row, columnIndex] = item;
                    matrixItem[row, columnIndex].columnIndex = columnIndex;

                    matrixItem[row, columnIndex].transform.DOMove(matrixVector[row, columnIndex], durationMove);
                }
            }
        }

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Mirrors MoveLeft. It scans from columnIndexStart down to columnIndexEnd + 1 and shifts each
    /// item right by the number of empty cells passed.
    /// </summary>
    private void MoveRight(MyTween.CallBack callBack, int columnIndexStart, int columnIndexEnd)
    {
        for (int row = 1; row < GameConfig.Instance.TotalRow - 1; row++)
        {
            int count = 0;
            for (int col = columnIndexStart; col > columnIndexEnd; col--)
            {
                Item item = matrixItem[row, col];

                if (item == null)
                {
                    count++;
                }
                else if (item != null && count > 0)
                {
                    matrixItem[row, col] = null;

                    int columnIndex = item.columnIndex + count;
                    matrixItem[row, columnIndex] = item;
                    matrixItem[row, columnIndex].columnIndex = columnIndex;

                    matrixItem[row, columnIndex].transform.DOMove(matrixVector[row, columnIndex], durationMove);
                }
            }
        }

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Does what MoveLeft does, but per inner column: it compacts items toward lower rows between
    /// rowIndexStart and rowIndexEnd - 1.
    /// </summary>
    private void MoveTop(MyTween.CallBack callBack, int rowIndexStart, int rowIndexEnd)
    {
        for (int col = 1; col < GameConfig.Instance.TotalColumn - 1; col++)
        {
            int count = 0;
            for (int row = rowIndexStart; row < rowIndexEnd; row++)
            {
                Item item = matrixItem[row, col];

                if (item == null)
                {
                    count++;
                }
                else if (item != null && count > 0)
                {
                    matrixItem[row, col] = null;

                    int rowIndex = item.rowIndex - count;
                    matrixItem[rowIndex, col] = item;
                    matrixItem[rowIndex, col].rowIndex = rowIndex;

                    matrixItem[rowIndex, col].transform.DOMove(matrixVector[rowIndex, col], durationMove);
                }
            }
        }

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Mirrors MoveTop. It scans rows downward from rowIndexStart to rowIndexEnd + 1 and shifts
    /// items to higher rows.
    /// </summary>
    private void MoveBottom(MyTween.CallBack callBack, int rowIndexStart, int rowIndexEnd)
    {
        for (int col = 1; col < GameConfig.Instance.TotalColumn - 1; col++)
        {
            int count = 0;
            for (int row = rowIndexStart; row > rowIndexEnd; row--)
            {
                Item item = matrixItem[row, col];

                if (item == null)
                {
                    count++;
                }
                else if (item != null && count > 0)
                {
                    matrixItem[row, col] = null;

                    int rowIndex = item.rowIndex + count;
                    matrixItem[rowIndex, col] = item;
                    matrixItem[rowIndex, col].rowIndex = rowIndex;

                    matrixItem[rowIndex, col].transform.DOMove(matrixVector[rowIndex, col], durationMove);
                }
            }
        }

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Splits the inner columns at TotalColumn / 2 and packs each half toward its outer edge. With
    /// TotalColumn 10, columns 1 to 4 pack left and columns 8 down to 5 pack right. Only this
    /// method's own wait passes the callback.
    /// </summary>
    private void MoveCenterToLeftRight(MyTween.CallBack callBack)
    {
        int centerColumIndex = GameConfig.Instance.TotalColumn / 2;
        MoveLeft(null, 1, centerColumIndex);
        MoveRight(null, GameConfig.Instance.TotalColumn-2, centerColumIndex - 1);

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Does the same with rows: with TotalRow 8, rows 1 to 3 pack upward and rows 6 down to 4 pack
    /// downward.
    /// </summary>
    private void MoveCenterToTopBottom(MyTween.CallBack callBack)
    {
        int centerIndex = GameConfig.Instance.TotalRow / 2;
        MoveTop(null, 1, centerIndex);
        MoveBottom(null, GameConfig.Instance.TotalRow - 2, centerIndex - 1);

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Packs both halves toward the middle row. Rows from centerIndex down to TotalRow - 2 move up
    /// toward centerIndex, and rows centerIndex - 1 up to 1 move down toward it.
    /// </summary>
    private void MoveTopBottomToCenter(MyTween.CallBack callBack)
    {
        int centerIndex = GameConfig.Instance.TotalRow / 2;
        MoveTop(null, centerIndex, GameConfig.Instance.TotalRow - 1);
        MoveBottom(null, centerIndex - 1, 0);

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// With TotalColumn 10, columns 5 to 8 pack left onto column 5 and columns 4 down to 1 pack
    /// right onto column 4, so the items close up at the center.
    /// </summary>
    private void MoveLeftRightToCenter(MyTween.CallBack callBack)
    {
        int centerIndex = GameConfig.Instance.TotalColumn / 2;
        MoveLeft(null, centerIndex, GameConfig.Instance.TotalColumn - 1);
        MoveRight(null, centerIndex - 1, 0);

        StartCoroutine(Utillib.Instance.WaitSecond(durationMove, callBack));
    }

    /// <summary>
    /// Logs one line per inner row, with 1 for an occupied cell and 0 for an empty one.
    /// </summary>
    public void LogMatrixItem()
    {
        for (int row = 1; row < GameConfig.Instance.TotalRow - 1; row++)
        {
            string log = string.Empty;
            for (int col = 1; col < GameConfig.Instance.TotalColumn - 1; col++)
            {
                Item item = matrixItem[row, col];

                if (item != null)
                {
                    log += "1";
                }
                else
                {
                    log += "0";
                }
            }
            DEBUG.Log("LogMatrixItem", log);
        }
    }
}
