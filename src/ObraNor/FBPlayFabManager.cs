using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ObraNor
{
    /// <summary>
    /// Holds the references used by the leaderboard and invite panels: parents for spawned rows,
    /// loader objects, the invite row prefab, the toggle-state sprites and the select-all button.
    /// </summary>
    public class FBPlayFabManager : MonoBehaviour
    {
        private const string inviteDialogMsg = "Let's Play this Amazing Game!";
        private const string inviteDialogTitle = "Zombie Curse 1";
        //Field to hold currently selected Toggle state
        public ToggleState tglStateSlctAll;

        private string _message;

        //References
        public Transform leaderParent, inviteParent;
        public GameObject loaderLeaderboard, loaderInvite;
        public InviteItem itemInvitePref;

        //Sprite references
        public Sprite[] stateSprites;
        public Sprite dummyPic;

        //Select all Button reference
        public Button btnSlctAll;

        public void InitNLogin()
        {
        }

        public void ShowLeaderboard()
        {
        }

        public void UpdateScore(int v)
        {
        }

        public void ShowInvite()
        {
        }

        #region TOGGLE
        //Function to change Toggle state
        public void ChangeToggleState(ToggleState state)
        {
        }

        //Function called when ToggleButton is clicked
        public void TglSelectAllClickHandler()
        {
        }
        #endregion
    }
}
