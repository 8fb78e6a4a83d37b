// Stand-in for the Game Center plug-in (GameCenterBinding, GameCenterManager and their types). Game
// Center is available and signs the local player in; it keeps the best score per leaderboard and
// answers score requests from them (rank 1 where the player has a score), on a later frame through
// GameCenterManager's static events.
using System;
using System.Collections.Generic;

public enum GameCenterLeaderboardTimeScope { AllTime }

public class GameCenterScore
{
    public string category;
    public int value;
    public int rank;
}

public class GameCenterPlayer { }

public class GameCenterLeaderboard { }

public static class GameCenterManager
{
    public static event Action playerAuthenticated;
    public static event Action<List<GameCenterScore>> scoresLoaded;
    public static event Action<List<GameCenterScore>> scoresForPlayerIdLoaded;

    internal static void OnPlayerAuthenticated() { if (playerAuthenticated != null) playerAuthenticated(); }
    internal static void OnScoresLoaded(List<GameCenterScore> scores) { if (scoresLoaded != null) scoresLoaded(scores); }
    internal static void OnScoresForPlayerIdLoaded(List<GameCenterScore> scores) { if (scoresForPlayerIdLoaded != null) scoresForPlayerIdLoaded(scores); }
}

public static class GameCenterBinding
{
    private const string localPlayerId = "G:local";
    private static bool authenticated;
    private static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

    /// <summary>
    /// Always true, where the real binding answers whether the device supports Game Center.
    /// </summary>
    public static bool isGameCenterAvailable() { return true; }

    public static bool isPlayerAuthenticated() { return authenticated; }

    public static string playerIdentifier() { return localPlayerId; }

    public static void authenticateLocalPlayer()
    {
        ServiceCallbacks.Print("GameCenter", "authenticateLocalPlayer");
        ServiceCallbacks.Later(delegate
        {
            authenticated = true;
            GameCenterManager.OnPlayerAuthenticated();
        });
    }

    /// <summary>Keeps the higher of the stored and the reported score.</summary>
    public static void reportScore(long score, string leaderboardId)
    {
        ServiceCallbacks.Print("GameCenter", "reportScore", score, leaderboardId);
        int best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = (int)score;
    }

    public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int start, int end)
    {
        ServiceCallbacks.Print("GameCenter", "retrieveScores", friendsOnly, timeScope, start, end);
        // friendsOnly, the time scope and the range are only printed: every stored best score
        // comes back, each ranked 1, unlike Game Center, which returns the requested entries with
        // their real ranks.
        ServiceCallbacks.Later(delegate { GameCenterManager.OnScoresLoaded(Scores(null)); });
    }

    public static void retrieveScoresForPlayerId(string playerId)
    {
        retrieveScoresForPlayerId(playerId, null);
    }

    /// <summary>A null leaderboard answers with the player's scores on every leaderboard.</summary>
    public static void retrieveScoresForPlayerId(string playerId, string leaderboardId)
    {
        ServiceCallbacks.Print("GameCenter", "retrieveScoresForPlayerId", playerId, leaderboardId ?? "all");
        ServiceCallbacks.Later(delegate { GameCenterManager.OnScoresForPlayerIdLoaded(Scores(leaderboardId)); });
    }

    public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
    {
        // Only prints, where the real call presents Game Center's leaderboard view.
        ServiceCallbacks.Print("GameCenter", "showLeaderboardWithTimeScope", timeScope);
    }

    public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
    {
        ServiceCallbacks.Print("GameCenter", "showLeaderboardWithTimeScopeAndLeaderboard", timeScope, leaderboardId);
    }

    private static List<GameCenterScore> Scores(string leaderboardId)
    {
        List<GameCenterScore> scores = new List<GameCenterScore>();
        foreach (KeyValuePair<string, int> best in bestScores)
        {
            if (leaderboardId != null && best.Key != leaderboardId) continue;
            GameCenterScore score = new GameCenterScore();
            score.category = best.Key;
            score.value = best.Value;
            score.rank = 1;
            scores.Add(score);
        }
        return scores;
    }
}
