/*
 * Inspector wiring for a leaderboard screen. The controller holds loading and failure indicators,
 * a row container, a fixed set of rows and the request scope; each row holds score, global rank
 * and name text.
 */
using UnityEngine;

namespace QuaviTro
{
    public class LeaderboardController : MonoBehaviour
    {
        [SerializeField]
        private UIView LoadingIndicator;

        [SerializeField]
        private UIView FailureIndicator;

        [SerializeField]
        private UIView RowContainer;

        [SerializeField]
        private LeaderboardRow[] Rows;

        [SerializeField]
        private Social.ML_LeaderboardRequestType RequestType;
    }

    public class LeaderboardRow : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TMP_Text Score;

        [SerializeField]
        private TMPro.TMP_Text GlobalRank;

        [SerializeField]
        private TMPro.TMP_Text Name;
    }
}
