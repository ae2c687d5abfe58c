// Stand-in for IntegrationManager, the game's gate to ad, analytics and in-app purchase services,
// which are not to be had here. Each call logs one line. Purchases always answer unpaid; a rewarded
// video reports its result on the next frame, in unscaled time (Finished unless a test sets another).
using UnityEngine;

public enum RewardType { AirStrike, DoubleReward }

public enum RewardVideoResults { Finished, Skipped }

public class IntegrationManager : MonoBehaviour
{
    public static IntegrationManager Instance;

    public delegate void OnInappItemPurchase(bool result, string productID);
    public event OnInappItemPurchase OnItemPurchased;

    public delegate void RewardedVideoCallBack(RewardVideoResults result, RewardType rewardType, int valueOfReward);
    public event RewardedVideoCallBack OnRewardedVideoCallBack;

    public RewardVideoResults videoResult = RewardVideoResults.Finished;
    RewardType videoType;
    int videoValue, videoFrame = -1;

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    void Log(string call)
    {
        Debug.Log("IntegrationManager: " + call);
    }

    public void ShowBanner() => Log("ShowBanner");

    public void HideBanner() => Log("HideBanner");

    public void SetEvent(string name) => Log("SetEvent " + name);

    public void UpdateAnalytics(string screen) => Log("UpdateAnalytics " + screen);

    public void OnExitScreen() => Log("OnExitScreen");

    public void OnGamePause() => Log("OnGamePause");

    public void ShowRemoveAdsPopUp() => Log("ShowRemoveAdsPopUp");

    public void ShowRateUsPopUp() => Log("ShowRateUsPopUp");

    public void OnGameCompleted() => Log("OnGameCompleted");

    public void OnGameFailed() => Log("OnGameFailed");

    public void Purchase_NonConsumable(string productID)
    {
        Log("Purchase_NonConsumable " + productID + ": not paid");
        OnItemPurchased?.Invoke(false, productID);
    }

    public void ShowRewardedVideo(RewardType rewardType, int valueOfReward)
    {
        Log("ShowRewardedVideo " + rewardType);
        videoType = rewardType;
        videoValue = valueOfReward;
        videoFrame = Time.frameCount;
    }

    void Update()
    {
        if (videoFrame >= 0 && Time.frameCount > videoFrame)
        {
            videoFrame = -1;
            Log("rewarded video " + videoResult);
            OnRewardedVideoCallBack?.Invoke(videoResult, videoType, videoValue);
        }
    }
}
