/*
 * Forwards ad, review, gift-code and analytics requests to LORVOTECBase.Instance and feeds results
 * back through GameFacade._instance. A rewarded video's result reaches playPanel.IsSuccessIncent
 * before the caller's callback. A redeemed code's two rewards go to the play panel's hint and skip
 * counts, then to the main menu's success display. The static tracking methods need no instance.
 */
using System;
using UnityEngine;

/// <summary>
/// 广告、好评、礼品码和统计，转交给广告SDK
/// </summary>
public class AdsManager : MonoBehaviour
{
    public CommentType commentType = CommentType.store;

    //是否有激励视频
    public bool isHasJiliAd
    {
        get { return LORVOTECBase.Instance.videoReady; }
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public void ShowIncent(Action<bool> callBack)
    {
        LORVOTECBase.Instance.ShowVideo(result =>
        {
            GameFacade._instance.playPanel.IsSuccessIncent(result);
            callBack(result);
        });
    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    public void ShowInsert()
    {
        LORVOTECBase.Instance.ShowInterstitial();
    }

    /// <summary>
    /// 互推
    /// </summary>
    public void ActiveHuTui()
    {
        LORVOTECBase.Instance.ShowCrossPromotion();
    }

    public void DisplayCommentPanel()
    {
        GameFacade._instance.playPanel.DisplayCommentPanel();
    }

    public void GoToComment()
    {
        LORVOTECBase.Instance.OpenReviewPage();
    }

    /// <summary>
    /// 兑换礼品码，成功时发放提示和跳关次数
    /// </summary>
    public bool RedeemCode(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return false;
        }
        // Index 0 is the hint count and index 1 the skip count; null means refused and leaves both
        // counts unchanged.
        int[] rewards = LORVOTECBase.Instance.RedeemGiftCode(code);
        if (rewards == null)
        {
            return false;
        }
        GameFacade._instance.playPanel.AddHintTimes(rewards[0]);
        GameFacade._instance.playPanel.AddSkipTimes(rewards[1]);
        GameFacade._instance.mainMenuPanel.GiftSuccess(rewards[0], rewards[1]);
        return true;
    }

    public static void Event(string eventName, string value)
    {
        LORVOTECBase.Instance.Track(eventName, value);
    }

    public static void LevelStart(string level)
    {
        LORVOTECBase.Instance.Track("level_start", level);
    }

    public static void LevelFail(string level)
    {
        LORVOTECBase.Instance.Track("level_fail", level);
    }
}
