/*
 * Money-reward lookups are read through JsonUtility. When a key is listed twice, its first value
 * wins, and the returned bool tells a stored zero from a missing key, whose out value is also
 * zero.
 */
using Sushi.Configuration;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    public class RewardsConfigurationTests : KitchenTest
    {
        [Fact]
        public void MoneyRewardLookupsTakeTheFirstEntryAndTellAMissingKeyApart()
        {
            // Key 1 is listed twice, 7 then 9, and key 0 holds 0. Large has no entry.
            var rewards = JsonUtility.FromJson<SushiDishMoneyRewards>(
                "{\"makiRewardPerSize\":[{\"key\":1,\"value\":7},{\"key\":1,\"value\":9},{\"key\":0,\"value\":0}]," +
                "\"addonTypeRewards\":[{\"key\":2,\"value\":1.5}]}");

            Assert.True(rewards.TryGetRewardByMakiSize(MakiSize.Medium, out float medium));
            Assert.Equal(7f, medium);
            Assert.True(rewards.TryGetRewardByMakiSize(MakiSize.Small, out float small));
            Assert.Equal(0f, small);
            Assert.False(rewards.TryGetRewardByMakiSize(MakiSize.Large, out float large));
            Assert.Equal(0f, large);
            Assert.True(rewards.TryGetRewardByAddonType(SushiAddonType.SoySauce, out float soy));
            Assert.Equal(1.5f, soy);
            Assert.False(rewards.TryGetRewardByAddonType(SushiAddonType.Wasabi, out _));
        }
    }
}
