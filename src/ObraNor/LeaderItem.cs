/*
 * One leaderboard row. AssignValues activates the row and writes the rank, name and score, and
 * GetPictureURL builds the Graph API path for a user's picture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObraNor
{
    /// <summary>
    /// Renaming class to less complicated name
    /// Moving this file inside namespace to avoid garbage from AccessToken version from PlayFab Plugin
    /// </summary>
    public class LeaderItem : MonoBehaviour
    {
        public Text txtName,
                    txtScore,
                    txtRank;

        public Image imgPic;

        public void AssignValues(string rank, string txtName, string txtScore)
        {
            SetActive(true);
            this.txtRank.text = rank;
            this.txtName.text = txtName;
            this.txtScore.text = txtScore;
        }

        public void SetActive(bool state)
        {
            gameObject.SetActive(state);
        }

        public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
        {
            string url = string.Format("/{0}/picture", facebookID);
            string query = width != null ? "&width=" + width.ToString() : string.Empty;
            query += height != null ? "&height=" + height.ToString() : string.Empty;
            query += type != null ? "&type=" + type : string.Empty;
            // After this line the query is never empty, so the check below always passes. For
            // example, GetPictureURL("123", 64, 64) gives
            // /123/picture?g&width=64&height=64&redirect=false.
            query += "&redirect=false";

            if (query != string.Empty)
            {
                url += ("?g" + query);
            }

            return url;
        }
    }
}
