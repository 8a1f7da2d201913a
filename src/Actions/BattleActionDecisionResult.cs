/*
 * Base for what a decider returns: the chosen action type, and whether deciding finished, is still
 * going on or was cancelled.
 */
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions
{
    public abstract class BattleActionDecisionResult
    {
        public BattleActionType ActionType;
        public BattleActionDecisionResultCode ResultCode;
    }
}
