/*
 * Decision result that carries a frame count alongside the chosen action.
 */
namespace Code.OfficeGame.BattleMode.Actions
{
    public class FrameBattleActionDeciderResult : BattleActionDecisionResult
    {
        public int FrameCount;
    }
}
