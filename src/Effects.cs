/*
 * Plays the board's visual feedback: scale tweens on objects, particles tracing a matched path,
 * floating score texts and markers on selected items. Awake fills fixed pools from scene prefabs
 * and the methods reuse them round-robin rather than creating objects per match, so Awake must run
 * first. Tweens come from DOTween, and path positions from
 * MatrixItemControl.Instance.matrixVector.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Effects : MonoBehaviour
{
    public static Effects Instance;
    public float scaleOut = 0.9f;
    public float scaleIn = 1f;
    public float timeAnimScale = 0.2f;
    public float timeAnimRemoveScale = 0.4f;

    //particle move item select :<
    public GameObject particleMovePrefabs;
    private GameObject[] particleMove;
    private int indexParticleMove;

    //Text Score Append
    public Text txtPrefabs;
    public Text[] txtScores;
    private int indexTextScore;

    //Particle Item Select
    public GameObject particleItemSelecPrefabs;
    private GameObject particleItemSelectFirst;
    private GameObject particleItemSelectSecond;

    private void Awake()
    {
        Instance = this;

        //particle move item select :<
        particleMove = new GameObject[10];

        //Text Score Append
        txtScores = new Text[10];

        for (int i = 0; i < particleMove.Length; i++)
        {
            particleMove[i] = Instantiate(particleMovePrefabs, particleMovePrefabs.transform.parent, false);
            // Parks the particle far from the board until MoveItem places it.
            particleMove[i].transform.position = new Vector2(10000, 10000);

            //Text Score Append
            txtScores[i] = Instantiate(txtPrefabs, txtPrefabs.transform.parent, false);
        }

        // One marker per selected item; both start hidden.
        particleItemSelectFirst = Instantiate(particleItemSelecPrefabs, particleItemSelecPrefabs.transform.parent, false);
        particleItemSelectSecond = Instantiate(particleItemSelecPrefabs, particleItemSelecPrefabs.transform.parent, false);
        particleItemSelectFirst.SetActive(false);
        particleItemSelectSecond.SetActive(false);
    }

    /// <summary>
    /// Hide Object
    /// </summary>
    public void ScaleOut(GameObject obj, MyTween.CallBack onCompleted = null)
    {
        // Tweens to scaleOut, 0.9 by default, rather than to zero; onCompleted runs when the tween
        // ends.
        obj.gameObject.transform.DOScale(scaleOut, timeAnimScale)
            .OnComplete(() =>
            {
                if (onCompleted != null)
                {
                    onCompleted();
                }
            });
    }

    /// <summary>
    /// Show Object
    /// </summary>
    public void ScaleIn(GameObject obj, MyTween.CallBack onCompleted = null)
    {
        obj.gameObject.transform.DOScale(scaleIn, timeAnimScale)
            .OnComplete(() =>
            {
                if (onCompleted != null)
                {
                    onCompleted();
                }
            });
    }

    /// <summary>
    /// Remove Object
    /// </summary>
    public void Remove(GameObject obj, MyTween.CallBack onCompleted = null)
    {
        // After shrinking to zero the object is destroyed before onCompleted runs, so the callback
        // must not use obj.
        obj.gameObject.transform.DOScale(0, timeAnimRemoveScale)
            .OnComplete(() =>
            {
                Destroy(obj.gameObject);

                if (onCompleted != null)
                {
                    onCompleted();
                }
            });
    }

    public void MoveItem(Item itemFirst, Item itemSecond, System.Collections.ArrayList listNodeMove)
    {
        // The index only moves in steps of two from 0 over a pool of ten, so this one check keeps
        // both uses in range: at 8 the call uses 8 and 9, and the next call wraps to 0.
        if (indexParticleMove >= particleMove.Length)
        {
            indexParticleMove = 0;
        }

        Point pointFirst = (Point)listNodeMove[0];
        // matrixVector cells hold Vector2 positions; listNodeMove must hold at least one Point.
        particleMove[indexParticleMove].transform.position = (Vector2)(MatrixItemControl.Instance.matrixVector.GetValue(pointFirst.rowIndex, pointFirst.columnIndex));

        Vector3[] positions = new Vector3[listNodeMove.Count];
        for (int i = 0; i < positions.Length; i++)
        {
            Point p = (Point)listNodeMove[i];
            positions[i] = (Vector2)MatrixItemControl.Instance.matrixVector.GetValue(p.rowIndex, p.columnIndex);
        }

        particleMove[indexParticleMove].GetComponent<ParticleSystem>().Play();

        particleMove[indexParticleMove].transform.DOPath(positions, 1f)
            .OnComplete(() =>
            {
            });
        indexParticleMove++;

        // The second particle starts at the path's far end and follows the reversed positions, so
        // the two travel toward each other.
        Point pointLast = (Point)listNodeMove[listNodeMove.Count - 1];
        particleMove[indexParticleMove].transform.position = (Vector2)(MatrixItemControl.Instance.matrixVector.GetValue(pointLast.rowIndex, pointLast.columnIndex));
        System.Array.Reverse(positions);

        particleMove[indexParticleMove].GetComponent<ParticleSystem>().Play();
        particleMove[indexParticleMove].transform.DOPath(positions, 1f)
            .OnComplete(() =>
            {
            });
        indexParticleMove++;
    }

    public void ShowTextScore(Item itemFirst, Item itemSecond, int score)
    {
        float timeAnim = 1.5f;
        float moveDistanceY = 1f;

        // Same pairing as MoveItem: two texts per call from a pool of ten.
        if (indexTextScore >= txtScores.Length)
        {
            indexTextScore = 0;
        }

        Text textFirst = txtScores[indexTextScore];
        indexTextScore++;
        Text textSecond = txtScores[indexTextScore];
        indexTextScore++;

        // A reused text was left transparent by its previous fade, so full opacity is restored
        // first.
        textFirst.DOFade(1f, 0f);
        textSecond.DOFade(1f, 0f);

        textFirst.text = "+" + score;
        textSecond.text = "+" + score;

        textFirst.transform.position = itemFirst.transform.position;
        textSecond.transform.position = itemSecond.transform.position;

        // Each text rises moveDistanceY world units over timeAnim while fading out.
        textFirst.transform.DOMove(new Vector2(textFirst.transform.position.x, textFirst.transform.position.y + moveDistanceY), timeAnim);
        textSecond.transform.DOMove(new Vector2(textSecond.transform.position.x, textSecond.transform.position.y + moveDistanceY), timeAnim);

        textFirst.DOFade(0f, timeAnim);
        textSecond.DOFade(0f, timeAnim);

    }

    public void ShowEffectItemSelect(Item item)
    {
        // The first marker is used when hidden, otherwise the second; a third call before
        // HideEffectItemSelect just moves the second.
        if (!particleItemSelectFirst.activeSelf)
        {
            particleItemSelectFirst.transform.position = item.gameObject.transform.position;
            particleItemSelectFirst.SetActive(true);
        }

        else
        {
            particleItemSelectSecond.transform.position = item.gameObject.transform.position;
            particleItemSelectSecond.SetActive(true);
        }

    }

    public void HideEffectItemSelect()
    {
        particleItemSelectSecond.SetActive(false);
        particleItemSelectFirst.SetActive(false);
    }
}
