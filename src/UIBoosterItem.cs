using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the booster shop; its button sends BoosterManager.OnClickEquip with its booster's id.
/// </summary>
public class UIBoosterItem : MonoBehaviour
{
    public Image imgBooster;
    public Text txtPrice, txtTitle, txtDesc;

    public void AssignValues(Sprite sprite, int price, string title, string desc)
    {
        imgBooster.sprite = sprite;
        txtPrice.text = price.ToString();
        txtTitle.text = title;
        txtDesc.text = desc;
    }
}
