/*
 * Holds a text, an image and an animator reference, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarItem : MonoBehaviour
{
    public Text itemText;
	public Image itemImg;

    public Animator _anim;

    void Awake() {
    }
}
