/*
 * Empty marker component; CoinAnim finds its coins by collecting it from children.
 */
using UnityEngine;

public class UICoinObj : MonoBehaviour
{
}
