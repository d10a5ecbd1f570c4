/*
 * Signs the player into PlayFab with a Facebook token and drives the leaderboard and friend-invite
 * panels. InitNLogin starts Facebook and requests read permissions. It then exchanges the access
 * token for a PlayFab login that creates the account if none exists. Only after that login
 * succeeds do ShowLeaderboard, UpdateScore and ShowInvite do anything. Leaderboard rows are
 * existing child objects filled from the Distance statistic. Invite rows are created per friend
 * and share one select-all toggle state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;

namespace ObraNor
{
    public class FBPlayFabManager : MonoBehaviour
    {
        private const string inviteDialogMsg = "Let's Play this Amazing Game!";
        private const string inviteDialogTitle = "Zombie Curse 1";
        //Field to hold currently selected Toggle state
        public ToggleState tglStateSlctAll;

        private string _message;
        private const string STAT = "Distance";
        /// <summary>
        /// Set only in the PlayFab login success callback; until then the public actions return
        /// silently.
        /// </summary>
        private bool loggedIn;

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
            FB.Init(() => FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnFBLogin));
        }

        private void OnFBLogin(ILoginResult result)
        {
            // On a Facebook error the PlayFab step is skipped and loggedIn stays false.
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                return;
            }
            var request = new LoginWithFacebookRequest { AccessToken = result.AccessToken.TokenString, CreateAccount = true };
            PlayFabClientAPI.LoginWithFacebook(request, r => loggedIn = true, OnError);
        }

        private void OnError(PlayFabError error)
        {
            Debug.LogError(error.ErrorMessage);
        }

        public void ShowLeaderboard()
        {
            if (!loggedIn)
                return;
            loaderLeaderboard.SetActive(true);
            LeaderItem[] rows = leaderParent.GetComponentsInChildren<LeaderItem>(true);
            // Requests exactly as many entries as there are row objects, inactive ones included,
            // so no rows are created here.
            var request = new GetLeaderboardRequest { StatisticName = STAT, StartPosition = 0, MaxResultsCount = rows.Length };
            PlayFabClientAPI.GetLeaderboard(request, result =>
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    // Rows past the returned count are hidden; for example, 10 rows and 4 entries
                    // hide rows 4 to 9.
                    if (i >= result.Leaderboard.Count)
                    {
                        rows[i].SetActive(false);
                        continue;
                    }
                    PlayerLeaderboardEntry entry = result.Leaderboard[i];
                    LeaderItem row = rows[i];
                    // Position is zero-based, so the top player shows rank 1.
                    row.AssignValues((entry.Position + 1).ToString(), entry.DisplayName, entry.StatValue.ToString());
                    // The placeholder picture stays until the picture request returns a texture.
                    // That texture is then wrapped into a centred sprite on the row captured for
                    // this entry.
                    row.imgPic.sprite = dummyPic;
                    FB.API(LeaderItem.GetPictureURL(entry.Profile.LinkedAccounts[0].PlatformUserId, 64, 64), HttpMethod.GET, pic =>
                    {
                        if (pic.Texture != null)
                            row.imgPic.sprite = Sprite.Create(pic.Texture, new Rect(0, 0, pic.Texture.width, pic.Texture.height), new Vector2(0.5f, 0.5f));
                    });
                }
                // The loader hides once the rows are filled, without waiting for the picture
                // requests.
                loaderLeaderboard.SetActive(false);
            }, OnError);
        }

        public void UpdateScore(int v)
        {
            if (!loggedIn)
                return;
            var request = new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = STAT, Value = v } } };
            // Success is ignored, and a failure is only logged.
            PlayFabClientAPI.UpdatePlayerStatistics(request, r => { }, OnError);
        }

        public void ShowInvite()
        {
            if (!loggedIn)
                return;
            loaderInvite.SetActive(true);
            FB.API("me/friends", HttpMethod.GET, result =>
            {
                // Old rows are destroyed before the new list is built, so repeated calls do not
                // stack rows.
                foreach (var old in inviteParent.GetComponentsInChildren<InviteItem>(true))
                {
                    Destroy(old.gameObject);
                }
                foreach (Dictionary<string, object> friend in (List<object>)result.ResultDictionary["data"])
                {
                    InviteItem item = Instantiate(itemInvitePref, inviteParent);
                    item.txtName.text = (string)friend["name"];
                    // Each new row copies the current select-all state.
                    SetRowState(item, tglStateSlctAll);
                }
                loaderInvite.SetActive(false);
            });
        }

        private void SetRowState(InviteItem item, ToggleState state)
        {
            item.state = state;
            // stateSprites is indexed by the ToggleState value, so its order must follow the enum.
            item.imgToggle.sprite = stateSprites[(int)state];
        }

        #region TOGGLE
        //Function to change Toggle state
        public void ChangeToggleState(ToggleState state)
        {
            tglStateSlctAll = state;
            btnSlctAll.image.sprite = stateSprites[(int)state];
        }

        //Function called when ToggleButton is clicked
        public void TglSelectAllClickHandler()
        {
            // Flips the shared state and applies it to every existing row, inactive ones included.
            ChangeToggleState(tglStateSlctAll == ToggleState.Checked ? ToggleState.Unchecked : ToggleState.Checked);
            foreach (var item in inviteParent.GetComponentsInChildren<InviteItem>(true))
            {
                SetRowState(item, tglStateSlctAll);
            }
        }
        #endregion
    }
}
