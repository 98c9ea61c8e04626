using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's link to the ad and leaderboard services. GameManager reaches it through instanceRef,
/// so it must be in the scene before any game over.
/// </summary>
public class IntegrationScript : MonoBehaviour
{
    public static IntegrationScript instanceRef;

    private void Awake()
    {
        instanceRef = this;
    }

    public void ShowInter()
    {
        Advertisement.Show("video", new ShowOptions());
    }

    /// <summary>
    /// The second chance is granted only for an ad watched to the end.
    /// </summary>
    public void ShowRewardedAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleRewardedAdResult;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleRewardedAdResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            GameManager.instance.ChanceGranted();
        }
    }

    public void SubmitScore()
    {
        Social.ReportScore(GameManager.instance.highScore, "highScore", success => { });
    }
}
