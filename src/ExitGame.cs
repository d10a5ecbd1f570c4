/*
 * Shows an ad each time the object is enabled again after its first enable. Pressing Escape asks
 * the Android side to exit.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour
{
    private bool isOpen = false;
    // Use this for initialization
    void Start()
    {
    }


    void OnEnable()
    {
        if (!isOpen) 
        {
            isOpen = true;
            return;
        }
        ADS.Instance.showADS("YOUR_AD_UNIT_ID");
        Debug.Log("---------------------点击返回游戏大厅");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ADS.Instance.exitGame("0");
        }
    }
}
