/*
 * Contract for decision steps, which are looked up by DeciderType. The timeline mounts a decider,
 * awaits GetDecision until the result stops being Deciding, then unmounts it.
 */
using Cysharp.Threading.Tasks;
using R3;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    public abstract class BattleActionDecider
    {
        public abstract DeciderType DeciderType { get; }
        public abstract UniTask<BattleActionDecisionResult> GetDecision();
        public abstract void UnmountDecider();
        public abstract void MountDecider();
        protected bool IsMounted = false;
    }
}
