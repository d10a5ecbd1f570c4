/*
 * Flies a set of UI coins from a start to an end position. MainRoutine shows every child UICoinObj
 * at the start, then launches one coin every 0.08 s, each lerping to the target over 0.4 s with a
 * pickup sound. When the last coin lands, the callback runs and all coins hide. inProcess makes a
 * StartAnim during a run do nothing, and ResetCoins stops everything and clears it.
 */
using UnityEngine;

public class CoinAnim : MonoBehaviour
{
    private UICoinObj[] coinObjs;
    private bool inProcess;
    public StartEndPos[] startEndPos;

    private void Start()
    {
        // Collected in Start, including inactive children, so ResetCoins checks for null in case
        // it runs first.
        coinObjs = GetComponentsInChildren<UICoinObj>(true);
    }

    public void ResetCoins()
    {
        StopAllCoroutines();
        if (coinObjs != null)
        {
            foreach (var item in coinObjs)
            {
                item.gameObject.SetActive(false);
            }
        }
        inProcess = false;
    }
    public Vector3 GetPosStart(int i) => startEndPos[i].startPos.localPosition;
    public void StartAnim(Vector3 startPos, Vector3 endPos, System.Action callback = null)
    {
        if (!inProcess)
        {
            inProcess = true;
            StartCoroutine(MainRoutine(startPos, endPos, callback));
        }
    }

    public void StartAnim(int i, System.Action callback)
    {
        if (!inProcess)
        {
            inProcess = true;
            StartCoroutine(MainRoutine(startEndPos[i].startPos.localPosition, startEndPos[i].endPos.localPosition, callback));
        }
    }

    private System.Collections.IEnumerator MainRoutine(Vector3 startPos, Vector3 targetPos, System.Action callback, float delay = 0.08f)
    {
        foreach (var item in coinObjs)
        {
            item.gameObject.SetActive(true);
            item.transform.localPosition = startPos;
        }
        // The wait comes before each launch: with 10 coins the last leaves at 0.8 s and lands
        // about 1.2 s after the start.
        for (int i = 0; i < coinObjs.Length; i++)
        {
            yield return new WaitForSeconds(delay);
            StartCoroutine(CoinAnimInnerRoutine(i, targetPos, callback));
            SoundsManager.Instance.PlayClip(AudioClipType.CoinPickup);
        }
    }

    private System.Collections.IEnumerator CoinAnimInnerRoutine(int i, Vector3 targetPos, System.Action callback, float delay = 0.4f)
    {
        
        float elapsedTime = 0;
        while (elapsedTime < delay)
        {
            coinObjs[i].transform.localPosition = Vector3.Lerp(coinObjs[i].transform.localPosition, targetPos, (elapsedTime / delay));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        coinObjs[i].transform.localPosition = targetPos;

        // Each coin takes the same time and the last one starts latest, so its arrival marks the
        // end; the callback runs before the coins hide.
        if (i == coinObjs.Length - 1)
        {
            inProcess = false;
            if (callback != null)
                callback();
            // reset all the deactivate all the Objects
            foreach (var o in coinObjs)
            {
                o.gameObject.SetActive(false);
            }
        }
    }
}
