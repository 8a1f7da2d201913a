/*
 * Marks a decision that carries nothing beyond the chosen action and its result code.
 */
namespace Code.OfficeGame.BattleMode.Actions
{
    public class AsIsBattleActionDeciderResult : BattleActionDecisionResult
    {
    }
}
