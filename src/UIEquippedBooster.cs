using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An equipped booster slot; a click on a filled slot empties it.
/// </summary>
public class UIEquippedBooster : MonoBehaviour
{
    public BoosterManager boosterManager;
    public Image imgBooster;

    /// <summary>
    /// Coin while empty, since no shop row sells it.
    /// </summary>
    public BoosterType BoostTyp { get; private set; }
    public bool Filled { get; private set; }

    void Awake()
    {
        imgBooster.sprite = boosterManager.transSprite;
    }

    public void SetBoosterStatus(BoosterType type)
    {
        BoostTyp = type;
        Filled = true;
        imgBooster.sprite = boosterManager.boosterData[(int)type].boosterSp;
        boosterManager.SetBoosterData();
    }

    public void OnClick()
    {
        if (Filled)
        {
            BoostTyp = BoosterType.Coin;
            Filled = false;
            imgBooster.sprite = boosterManager.transSprite;
            boosterManager.SetBoosterData();
        }
    }

    public void EquipBooster()
    {
        if (Filled)
        {
            GameManager.SetBoostData(BoostTyp, true);
        }
    }
}
