/*
 * Tracks the player's tile selection in two slots. Add fills first, then second. A different
 * keyIndex or the same cell undoes the selection through Clear, while a matching second item
 * triggers GameControl.CheckEat once its scale-out finishes. Clear animates each selected item
 * back and nulls its slot in the tween callback, and GetPairPoint needs both slots set.
 */
using DG.Tweening;
using UnityEngine;

public class Pair : MonoBehaviour
{
    public Item first;
    public Item second;

    public Pair(Item first, Item second)
    {
        this.first = first;
        this.second = second;
    }

    public void Add(Item itemGameObject)
    {
        Debug.Log("itemGameObject.keyIndex = " + itemGameObject.keyIndex);
        // Add First
        if (first == null)
        {
            first = itemGameObject;
            first.SetActiveBgLight(true);
            // Killing running tweens first keeps an earlier ScaleIn from fighting the new
            // ScaleOut.
            first.transform.DOKill();
            
            Effects.Instance.ScaleOut(first.gameObject);
            Effects.Instance.ShowEffectItemSelect(itemGameObject);
        }
        // Add Second
        else if (second == null)
        {
            Item it = first.GetComponent<Item>();
            if (it.keyIndex != itemGameObject.keyIndex)
            {
                EffectsSound.Instance.DontMatch();
                itemGameObject.SetActiveBgLight(true);
                Effects.Instance.ShowEffectItemSelect(itemGameObject);
                
                // second is assigned before the scale-out, so a tap during it finds the pair full,
                // and Clear also shrinks this item back.
                second = itemGameObject;
                Effects.Instance.ScaleOut(itemGameObject.gameObject, (() =>
                {
                    Clear((() =>
                    {
                        Debug.Log("Không cùng ID, gán đối tượng này vào First");
                    }));
                }));
                
                return;
            }

            // The same row and column means the player tapped the already selected item again.
            if (first.rowIndex == itemGameObject.rowIndex && first.columnIndex == itemGameObject.columnIndex)
            {
                EffectsSound.Instance.DontMatch();
                Clear((() => { Debug.Log("Cùng là 1 item "); }));
                return;
            }

            Effects.Instance.ShowEffectItemSelect(itemGameObject);
            second = itemGameObject;
            second.SetActiveBgLight(true);
            second.transform.DOKill();
            
            // CheckEat runs only after the scale-out completes, when both slots hold items with
            // the same keyIndex.
            Effects.Instance.ScaleOut(second.gameObject, (() => { GameControl.Instance.CheckEat(); }));
        }
    }

    public void Clear(MyTween.CallBack onCallBack = null)
    {
        if (first != null)
        {
            first.transform.DOKill();
            // The slot is nulled inside the completion callback, so it stays set while the item
            // shrinks back.
            Effects.Instance.ScaleIn(first.gameObject, (() =>
            {
                first.SetActiveBgLight(false);
                first = null;
                
                Effects.Instance.HideEffectItemSelect();
                if (onCallBack != null)
                {
                    onCallBack();
                }
            }));
        }

        if (second != null)
        {
            second.transform.DOKill();
            Effects.Instance.ScaleIn(second.gameObject, (() =>
            {
                second.SetActiveBgLight(false);
                second = null;
                
                Effects.Instance.HideEffectItemSelect();
                if (onCallBack != null)
                {
                    onCallBack();
                }
            }));
        }

        // The callback runs here directly only when no item was selected; otherwise it is left to
        // the ScaleIn completions started above.
        if (first == null && second == null && onCallBack != null)
        {
            onCallBack();
        }
    }

    /// <summary>
    /// Drops both references without animation and without turning off the background highlights.
    /// </summary>
    public void Reset()
    {
        first = null;
        second = null;
    }

    public PairPoint GetPairPoint()
    {
        return new PairPoint(new Point(first.rowIndex, first.columnIndex),
            new Point(second.rowIndex, second.columnIndex));
    }
}
