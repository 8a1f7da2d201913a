/*
 * Checks that SingleConfig hands back the asset stored at its config path in Resources, and that a
 * battle action's state hash equals Animator.StringToHash of its clip's name.
 */
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Souls;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Config assets: loaded from their [Config] path, and the action's animator state hash.
    /// </summary>
    public class ConfigTests
    {
        [Fact]
        public void SingleConfig_LoadsTheAssetAtThePathOfTheBaseTypesConfig()
        {
            EngineHost.NewScene();
            PlayerSoul soul = new PlayerSoul();
            // Stored under Configs/Soul rather than a path named for PlayerSoul, so the lookup
            // must use the base type's path.
            Resources.Put("Configs/Soul", soul);

            Assert.Same(soul, new SingleConfig<PlayerSoul>().Config);
        }

        [Fact]
        public void BattleActionParameters_StateHash_IsTheHashOfItsClipsName()
        {
            BattleActionParameters parameters = new BattleActionParameters { AnimationClip = new AnimationClip { name = "Walk" } };

            Assert.Equal(Animator.StringToHash("Walk"), parameters.StateHash);
            Assert.NotEqual(Animator.StringToHash("Run"), parameters.StateHash);
        }
    }
}
