/*
 * Static helpers for the Upsight SDK, one for each moment in the game, such as app start, resume,
 * the level end screen and the shop screen. Each helper records a milestone event and then calls
 * prepareBillboard, using the same name string for both calls.
 */
using UnityEngine;

public class UpsightWrapper
{
    public static void MoreNickClick()
    {
        Upsight.recordMilestoneEvent("more_nick_click");
        Upsight.prepareBillboard("more_nick_click");
    }

    public static void AppStart()
    {
        Upsight.recordMilestoneEvent("app_start");
        Upsight.prepareBillboard("app_start");
    }

    public static void AppResume()
    {
        Upsight.recordMilestoneEvent("app_resume");
        Upsight.prepareBillboard("app_resume");
    }

    public static void LevelEndScreen()
    {
        Upsight.recordMilestoneEvent("level_end_screen");
        Upsight.prepareBillboard("level_end_screen");
    }

    public static void EnterShopScreen()
    {
        Upsight.recordMilestoneEvent("enter_shop_screen");
        Upsight.prepareBillboard("enter_shop_screen");
    }

    public static void ShopScreenBackButton()
    {
        Upsight.recordMilestoneEvent("shop_screen_back_button");
        Upsight.prepareBillboard("shop_screen_back_button");
    }

}
