// Stand-in for the PlayFab client SDK (the leaderboard service), plain and in memory: login with the
// Facebook identity, the player's statistics (the best value kept) and the top scores ranked.
// The host adds the other players. Answers come at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using PlayFab.ClientModels;

namespace PlayFab
{
    public class PlayFabError { public string ErrorMessage; }

    public static class PlayFabClientAPI
    {
        class Account { public string Id, FacebookId, Name; public Dictionary<string, int> Stats = new Dictionary<string, int>(); }
        static List<Account> accounts = new List<Account>();
        static Account current;

        // The host's part: forget every account, and add another player with a score.
        public static void Reset()
        {
            accounts = new List<Account>();
            current = null;
        }

        public static void AddPlayer(string facebookId, string name, string statistic, int value)
        {
            accounts.Add(new Account { Id = "PF" + accounts.Count, FacebookId = facebookId, Name = name, Stats = { [statistic] = value } });
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var token = AccessToken.CurrentAccessToken;
            // The token is only compared with the current Facebook token in this stub; the real
            // service checks it with Facebook.
            current = token != null && token.TokenString == request.AccessToken ? accounts.Find(a => a.FacebookId == token.UserId) : null;
            if (current == null && token != null && request.CreateAccount)
                accounts.Add(current = new Account { Id = "PF" + accounts.Count, FacebookId = token.UserId, Name = FB.Users[token.UserId] });
            if (current == null)
                errorCallback(new PlayFabError { ErrorMessage = "Invalid Facebook token" });
            else
                resultCallback(new LoginResult { PlayFabId = current.Id });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (current == null)
            {
                errorCallback(new PlayFabError { ErrorMessage = "Not logged in" });
                return;
            }
            foreach (var stat in request.Statistics)
            {
                int old;
                // This stub always keeps the higher value. The real service aggregates each
                // statistic by its configured method.
                current.Stats[stat.StatisticName] = current.Stats.TryGetValue(stat.StatisticName, out old) ? Math.Max(old, stat.Value) : stat.Value;
            }
            resultCallback(new UpdatePlayerStatisticsResult());
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (current == null)
            {
                errorCallback(new PlayFabError { ErrorMessage = "Not logged in" });
                return;
            }
            var ranked = accounts.Where(a => a.Stats.ContainsKey(request.StatisticName)).OrderByDescending(a => a.Stats[request.StatisticName]);
            resultCallback(new GetLeaderboardResult
            {
                Leaderboard = ranked.Skip(request.StartPosition).Take(request.MaxResultsCount ?? 100).Select((a, i) => new PlayerLeaderboardEntry
                {
                    Position = request.StartPosition + i,
                    PlayFabId = a.Id,
                    DisplayName = a.Name,
                    StatValue = a.Stats[request.StatisticName],
                    Profile = new PlayerProfileModel { LinkedAccounts = new List<LinkedPlatformAccountModel> { new LinkedPlatformAccountModel { PlatformUserId = a.FacebookId } } }
                }).ToList()
            });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithFacebookRequest { public string AccessToken; public bool CreateAccount; }
    public class LoginResult { public string PlayFabId; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public int Position; public string PlayFabId, DisplayName; public int StatValue; public PlayerProfileModel Profile; }
    public class PlayerProfileModel { public List<LinkedPlatformAccountModel> LinkedAccounts; }
    public class LinkedPlatformAccountModel { public string PlatformUserId; }
}
