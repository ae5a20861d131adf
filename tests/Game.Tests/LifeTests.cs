/*
 * Xunit tests check the life economy through the host: spending lives, the timed refill, credit
 * for time spent with the game closed, the unlimited-life period, and the reminder notification.
 * Each test boots its own host through EconomyTests.Boot and resolves the LifeManager from its
 * container. The host's Wait and Frames calls advance game time, so each assertion reads the state
 * after that much play.
 */
using System;
using LocalNotifications;
using UnityEngine;
using Xunit;

public class LifeTests
{
    /// <summary>Runs long waits in 5 s frames, as the game's timers only need the clock to move.</summary>
    static void LongWait(Host.GameHost host, float seconds)
    {
        // A 5 s step turns 1190 s into 238 frames instead of 35700 at 30 frames a second; the
        // finally puts the 1/30 s step back even if Wait throws, so later waits run at normal
        // speed.
        Time.FrameStep = 5f;
        try { host.Wait(seconds); }
        finally { Time.FrameStep = 1f / 30f; }
    }

    [Fact]
    public void SpendingLivesStartsTheRefillAndOneLifeComesBackEachPeriod()
    {
        var host = EconomyTests.Boot(out _);
        var lives = host.Container.Resolve<LifeManager>();

        Assert.Equal(3, lives.SpendLife(2, 0));
        // Spending 2 of 5 leaves 3, and the checks at 1190 s and 1210 s fall on either side of a
        // 1200 s refill period, with a margin of more than one 5 s frame.
        LongWait(host, 1190);
        Assert.Equal(3, lives.GetLife());
        LongWait(host, 20);
        Assert.Equal(4, lives.GetLife());
        LongWait(host, 1200);
        Assert.Equal(5, lives.GetLife());
        Assert.Equal(-1, lives.SpendLife(6, 0));
    }

    [Fact]
    public void PeriodsPassedWhileTheGameWasClosedAreCreditedOnTheNextStart()
    {
        var host = EconomyTests.Boot(out _);
        host.Container.Resolve<LifeManager>().SpendLife(3, 0);

        // Restarting with the backend clock 50 minutes ahead credits two 1200 s periods (2 lives
        // to 4), and the remaining 600 s becomes the time to the next life.
        host.BackendClock = () => DateTime.UtcNow.AddMinutes(50);
        host.Start();
        host.Wait(1);

        var lives = host.Container.Resolve<LifeManager>();
        Assert.Equal(4, lives.GetLife());
        Assert.InRange(lives.GetNextUpdateRemainingTime(), 590, 600);
    }

    [Fact]
    public void AnUnlimitedLifePeriodSpendsNothingAndFillsTheLivesWhenItEnds()
    {
        var host = EconomyTests.Boot(out _);
        var lives = host.Container.Resolve<LifeManager>();
        lives.SpendLife(2, 0);

        // The two 300 s calls add up to 600 s; a spend inside the period still returns 3, and the
        // lives are full once the period ends.
        lives.StartOrExtendLimitlessMode(300);
        lives.StartOrExtendLimitlessMode(300);
        Assert.Equal(3, lives.SpendLife(1, 0));
        Assert.InRange(lives.GetLimitlessRemainTime(), 595, 600);
        LongWait(host, 590);
        Assert.True(lives.IsLimitless);
        LongWait(host, 15);

        Assert.False(lives.IsLimitless);
        Assert.Equal(5, lives.GetLife());
    }

    [Fact]
    public void TheFullLivesReminderIsScheduledOnlyWhileLivesAreMissing()
    {
        var host = EconomyTests.Boot(out _);
        var lives = host.Container.Resolve<LifeManager>();
        LocalNotificationCenter.CancelAll();

        lives.SpendLife(1, 0);
        host.Frames(3);
        var reminder = LocalNotificationCenter.Scheduled[(int) NotificationIds.LifeFull];
        Assert.Equal(9, reminder.FireTime.Hour);
        Assert.InRange((reminder.FireTime - DateTime.UtcNow).TotalDays, 6.5, 7.5);

        lives.GainLife(1, 0);
        host.Frames(3);
        Assert.False(LocalNotificationCenter.Scheduled.ContainsKey((int) NotificationIds.LifeFull));
    }
}
