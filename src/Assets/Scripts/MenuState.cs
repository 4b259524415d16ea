/*
 * Named states as a serializable enum whose values run from Splash as 0 upward in declared order,
 * so inserting a member shifts the values of all members after it.
 */
using System;

[Serializable]
public enum MenuState
{
    Splash,
    Register,
    Login,
    MainMenu,
    Gift,
    Announcement,
    Information,
    Prepare,
    Fighting,
    Tower,
    Deck,
    Equip,
    Store,
    Setting,
    Rank,
    Achievement,
    Reward,
    Explore,
    SubMenu,
    Summon,
    Friends,
    GameHelp,
    Promotion,
    War,
    WarDetail,
    GiftBox,
    InputEmail
}
