/*
 * Finds the board by name on wake, and Update pumps SteamAPI.RunCallbacks so the find and upload
 * results reach OnFound and OnUploaded. A score sent before OnFound stores the handle is held and
 * uploaded from OnFound. Without Steam, UploadScore and Update do nothing.
 */
using Steamworks;
using UnityEngine;

/// <summary>
/// Uploads scores to the Steam leaderboard, which keeps each player's best.
/// </summary>
public class SteamLeaderboard : MonoBehaviour
{
    public static SteamLeaderboard Inst { get; private set; }
    const string boardName = "HighScore";
    bool steam;
    SteamLeaderboard_t board;
    // A score given before the board is found waits here.
    bool waiting;
    int waitingScore;
    CallResult<LeaderboardFindResult_t> findResult;
    CallResult<LeaderboardScoreUploaded_t> uploadResult;

    void Awake()
    {
        Inst = this;
        steam = SteamAPI.Init();
        if (steam)
        {
            findResult = CallResult<LeaderboardFindResult_t>.Create(OnFound);
            uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnUploaded);
            findResult.Set(SteamUserStats.FindLeaderboard(boardName));
        }
    }

    void Update()
    {
        if (steam)
        {
            SteamAPI.RunCallbacks();
        }
    }

    public void UploadScore(int score)
    {
        if (!steam)
        {
            return;
        }
        // A zero handle means OnFound has not stored the board yet. Only one score waits, so two
        // early scores leave just the second.
        if (board.m_SteamLeaderboard == 0)
        {
            waiting = true;
            waitingScore = score;
            return;
        }
        uploadResult.Set(SteamUserStats.UploadLeaderboardScore(board, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0));
    }

    void OnFound(LeaderboardFindResult_t result, bool ioFailure)
    {
        // A failed find leaves board at zero, so each later UploadScore only replaces the waiting
        // score.
        if (ioFailure || result.m_bLeaderboardFound == 0)
        {
            Debug.LogWarning("Leaderboard not found: " + boardName);
            return;
        }
        board = result.m_hSteamLeaderboard;
        if (waiting)
        {
            waiting = false;
            UploadScore(waitingScore);
        }
    }

    void OnUploaded(LeaderboardScoreUploaded_t result, bool ioFailure)
    {
        if (ioFailure || result.m_bSuccess == 0)
        {
            Debug.LogWarning("Leaderboard upload failed");
        }
    }
}
