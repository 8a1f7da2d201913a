/*
 * Holds an entity in place for a fixed number of battle ticks and reads no decider input.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;

namespace Code.OfficeGame.BattleMode.Actions
{
    public class BattleActionWait : BattleAction
    {
        public override bool Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult, BattleActionData battleActionData)
        {
            WaitBattleActionData waitBattleActionData = (WaitBattleActionData)battleActionData;
            // The count drops before the check, so starting from 120 the action finishes on the
            // 120th tick, two seconds at 60 ticks per second.
            waitBattleActionData.WaitFrames--;
            
            if(waitBattleActionData.WaitFrames > 0) return false;
            
            return true;
        }

        public override BattleActionType ActionType => BattleActionType.Wait;
        public override DeciderType DeciderType => DeciderType.AsIs;

        public override BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result)
        {
            // Each mount starts a fresh countdown of 120 ticks.
            return new WaitBattleActionData{WaitFrames = 120};
        }
    }
}
