using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementScreen : Screen
{
    public static void TakeAchievement(Screen screen, AchievementScreen.Frog frog, int number, System.Action onFinish = null)
    {
        throw new NotImplementedException("issue 5");
    }

    public enum Frog
    {
        blue,
        pink,
        yellow
    }
}
