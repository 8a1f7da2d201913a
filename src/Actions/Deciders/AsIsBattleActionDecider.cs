/*
 * Decider for actions that need no player input. It yields one player-loop frame and then reports
 * Decided, and mounting and unmounting it do nothing.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    public class AsIsBattleActionDecider : BattleActionDecider
    {
        public override DeciderType DeciderType => DeciderType.AsIs;
        
        public override async UniTask<BattleActionDecisionResult> GetDecision()
        {
            await UniTask.Yield();
            
            return new AsIsBattleActionDeciderResult
            {
                ResultCode = BattleActionDecisionResultCode.Decided
            };
        }

        public override void UnmountDecider() { }
        public override void MountDecider() { }
    }
}
