/*
 * Editor-created asset that pairs an action type with its animation clip and frame count.
 * StateHash hashes the clip's name for Animator calls, so AnimationClip must be assigned.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions
{
    [Config("Configs/BattleAction")]
    [CreateAssetMenu(fileName = "BattleActionConfig", menuName = "Configs/BattleAction")]
    public class BattleActionParameters : ScriptableObject
    {
        public BattleActionType ActionType;
        public AnimationClip AnimationClip;
        public int TotalFrames;

        public int StateHash => Animator.StringToHash(AnimationClip.name);
    }
}
