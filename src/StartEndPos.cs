/*
 * Serializable pair of transforms whose local positions CoinAnim uses as a coin path.
 */
using UnityEngine;

[System.Serializable]
public class StartEndPos 
{
    public Transform startPos;
    public Transform endPos;
}
