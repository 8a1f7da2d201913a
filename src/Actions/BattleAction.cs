/*
 * Sets the contract every battle action follows. MountAndGetFrames builds per-action state from a
 * decision. Tick is then called once per battle tick with that state until it returns true.
 */
using Code.OfficeGame.BattleMode.Actions.Deciders;

namespace Code.OfficeGame.BattleMode.Actions
{
    public abstract class BattleAction
    {
        public abstract bool Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult, BattleActionData battleActionData);

        public abstract BattleActionType ActionType { get; }
        public abstract DeciderType DeciderType { get; }

        public abstract BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result);
    }

    public abstract class BattleActionData
    {
        /// <summary>
        /// Estimated length of the action in ticks. The move action derives it from path length,
        /// and zero means there is nothing to play.
        /// </summary>
        public int TotalFrames;
    }
}
