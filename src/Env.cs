/*
 * One terrain segment: SetData swaps its background and connector sprites, and both SetData and
 * ResetPos reactivate it at a new local position, broadcasting ResetData so child pickups show
 * again at their starting places.
 */
using UnityEngine;

public class Env : MonoBehaviour
{
    public SpriteRenderer connectorSpRend;
    public SpriteRenderer bgSpRend;
    public Transform nextSpawnPos;
    public void Despawn() 
    { 
        gameObject.SetActive(false);
    }

    public void SetData(TerrainData data, Vector2 pos) 
    {
        ResetPos(pos);
        bgSpRend.sprite = data.bg;
        connectorSpRend.sprite = data.bridge;
    }

    public void ResetPos(Vector2 pos) 
    {
        SetActive(true);   
        transform.localPosition = pos;
        // DontRequireReceiver avoids errors on segments with no ResetData receiver.
        BroadcastMessage("ResetData", SendMessageOptions.DontRequireReceiver);
    }

    internal void SetActive(bool v)
    {
        gameObject.SetActive(v);
    }
}
