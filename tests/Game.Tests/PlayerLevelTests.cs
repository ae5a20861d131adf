/*
 * Checks how a pending level saved under the LEVEL_COMMIT PlayerPrefs key is merged when the host
 * starts. A higher level is taken into the score manager and the Common cloud data, and a lower
 * one is ignored; in both cases the key is cleared.
 */
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

public class PlayerLevelTests
{
    [Fact]
    public void TheLocalLevelIsKeptUntilTheCloudDataHoldsIt()
    {
        var host = EconomyTests.Boot(out _);
        Assert.Equal(1, host.Container.Resolve<MockScoreManager>().GetLevel());

        // 7 is above the booted level 1, so it is adopted.
        PlayerPrefs.SetInt("LEVEL_COMMIT", 7);
        host.Start();
        host.Wait(1);
        Assert.Equal(7, host.Container.Resolve<MockScoreManager>().GetLevel());
        Assert.False(PlayerPrefs.HasKey("LEVEL_COMMIT"));
        Assert.Equal(7, host.Container.Resolve<DataManager>().GetFluxData<FluxCommonData>("Common").Level);

        // A local level behind the cloud one is dropped.
        PlayerPrefs.SetInt("LEVEL_COMMIT", 3);
        host.Start();
        host.Wait(1);
        Assert.Equal(7, host.Container.Resolve<MockScoreManager>().GetLevel());
        Assert.False(PlayerPrefs.HasKey("LEVEL_COMMIT"));
    }
}
