/*
 * Runs the booster shop. Shop items are filled from boosterData in child order. Equipping spends
 * coins and puts the booster into the first empty equipped slot. SetBoosterData pushes the
 * equipped set to GameManager, and a failed equip opens an info dialog that gives the reason.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BoosterManager : MonoBehaviour
{
    public Sprite transSprite;

    public Text descText;
    
    public GameObject infoDialog;

    /// <summary>
    /// Entry i feeds the i-th UIBoosterItem child, and OnClickEquip indexes it by booster id. Its
    /// order must therefore match the BoosterType values.
    /// </summary>
    public BoosterData[] boosterData;    //for id, price, name info

    private UIEquippedBooster[] equippedBoosters;
    private UIBoosterItem[] boosters;

    public CoinAnim coinAnim;
    
    void Start()
    {
        infoDialog.SetActive(false);

        boosters = GetComponentsInChildren<UIBoosterItem>(true);
        equippedBoosters = GetComponentsInChildren<UIEquippedBooster>(true);

        for (int i = 0; i < boosters.Length; i++)
        {
            //sprite references from array
            boosters[i].AssignValues(boosterData[i].boosterSp, boosterData[i].boosterPrice, boosterData[i].boosterTitle, boosterData[i].boosterDesc);
        }

    }

    void OnEnable()
    {
        coinAnim.ResetCoins();
    }

    public void OnClickEquip(int id)
    {
        BoosterType typ = (BoosterType)id;
        
        // The checks run in order: duplicate, then slot count, then coins. So a duplicate is
        // reported even when all slots are full.
        for (int i = 0; i < equippedBoosters.Length; i++)
        {
            if (equippedBoosters[i].BoostTyp == typ)
            {
                ShowDialog(0);
                return;
            }
        }

        int equippedCount = 0;
        for (int i = 0; i < equippedBoosters.Length; i++)
        {
            if (equippedBoosters[i].Filled)
            {
                equippedCount++;
            }
        }
        
        // The limit of 3 counts filled slots; for example, two filled slots leave room for one
        // more.
        if (equippedCount < 3)
        {
            if (GameManager.Instance.Coins >= boosterData[id].boosterPrice)
            {
                // Only the first empty slot receives the booster, and the price is deducted once.
                foreach (var eq in equippedBoosters)
                {
                    if (!eq.Filled)
                    {
                        coinAnim.StartAnim(coinAnim.GetPosStart(0), eq.transform.localPosition, null);
                        
                        eq.SetBoosterStatus(typ);

                        GameManager.Instance.Coins -= boosterData[id].boosterPrice;
                        break;
                    }
                }
            }
            else
            {
                ShowDialog(1);
            }
        }
        else
        {
            ShowDialog(2);
        }
    }

    void ShowDialog(int id)
    {
        switch (id)
        {
            // Any id other than 1 or 2 shows the already-equipped message, the same as case 0.
            case 0:
            default: descText.text = "The Selected Booster is Already Equipped";
                break;
            case 1: descText.text = "You don't have enough coins to equip this booster";
                break;
            case 2: descText.text = "Can't equip more than 3 boosters per game";
                
                break;
        }

        infoDialog.SetActive(true);
    }


    /// <summary>
    /// /sets the data when a new booster needs to be applied or removed
    /// </summary>
    internal void SetBoosterData()
    {
        // Every boost flag is cleared first, then each equipped slot re-applies its own, so
        // boosters that are no longer equipped end up off.
        for (int i = 0; i < boosterData.Length; i++)
        {
            GameManager.SetBoostData(boosterData[i].boostType, false);
        }

        foreach (var eq in equippedBoosters)
        {
            eq.EquipBooster();
        }
    }
}

[Serializable]
public class BoosterData
{
    public BoosterType boostType;
    public Sprite boosterSp;
    public int boosterPrice;

    public string boosterDesc;
    public string boosterTitle;
}
