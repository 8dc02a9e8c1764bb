/*
 * Holds one grid tile. It keeps its row, column and key, takes its sprite from Theme by key,
 * passes clicks to GameControl and gives a registered OnItem listener one notification on its
 * first render.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public int rowIndex;
    public int columnIndex;
    public int keyIndex;
    public Image image;
    public Image bgLight;
    public bool isRemove;
    Interface.OnItem _onItem;
    void Awake()
    {
        // Starts at zero scale; nothing in this class scales it back up.
        transform.localScale = Vector3.zero;
    }
    public void SetIndex(int rowIndex, int columnIndex, int itemIndex)
    {
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.keyIndex = itemIndex;
        image.sprite = Theme.Instance.GetSprite(itemIndex);
    }
    public void OnInstantiateFinal()
    {
        // OnRenderObject calls this every frame, so clearing the listener after use makes the
        // notification fire once per SetOnItem.
        if (_onItem != null)
        {
            _onItem.OnInstantiateFinal();
            _onItem = null;
            Debug.Log("OnInstantiateFinal");
        }
    }
    public void SetOnItem(Interface.OnItem _onItem)
    {
        this._onItem = _onItem;
    }
    void OnRenderObject()
    {
        OnInstantiateFinal();
    }
    public void OnClick()
    {
        // Clicks are dropped while items are locked or once this tile is marked removed.
        if (!EventControl.isLockedClickOnItem && !isRemove)
        {
            GameControl.Instance.ItemClick(this);
        }
    }
    void OnDestroy()
    {
        Debug.Log(string.Format("Item : [{0},{1}]", rowIndex, columnIndex));
    }
    public void SetActiveBgLight(bool isActive)
    {
        bgLight.gameObject.SetActive(isActive);
    }
}
