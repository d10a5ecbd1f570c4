/*
 * Public parameterless hooks that each run one game action. They hide or destroy this object,
 * resume or end a run after the car's destroy animation, clear the car's flip flag, play the go
 * sound, and start or finish a lucky wheel spin.
 */
using UnityEngine;
using ObraNor;

public class AnimEvent : MonoBehaviour
{
    public void DisableObject()
    {
        this.gameObject.SetActive(false);
    }

    public void FinishDestroyAnim()
    {
        // A revive or the tutorial resumes play and clears the revive flag. Otherwise the boost
        // timer ends, the main menu shows and the current car is destroyed.
        if (GameManager.reviveActive || GameManager.Instance.tutEnabled)
        {
            //continue game
            UIManager.Instance.StartGame(false);
            GameManager.reviveActive = false;
        }
        else
        {
            GameManager.Instance.EndTimerBoost();
            UIManager.Instance.ShowScreen((int)Screens.MainMenu);
            if (GameManager.currCar)
            {
                Destroy(GameManager.currCar.gameObject);
            }
        }

        if (gameObject)
        {
            Destroy(gameObject);
        }
    }

    public void ResetFlip()
    {
        GameManager.currCar.alreadyFlipped = false;
        gameObject.SetActive(false);
    }

    public void GoDone()
    {
        SoundsManager.Instance.PlayClip(AudioClipType.Go);
    }

    public void AnimDone4SpinWheel()
    {
        ObraNor.LuckyWheel.Instance.StartSpin();
    }
    public void AnimDone4SpinWheelEndDialog()
    {
        ObraNor.LuckyWheel.Instance.CollectedCoins();
    }
}
