/*
 * Decision result holding a chosen world position and rotation. The move action reads Position.
 */
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions
{
    public class PositionBattleActionDeciderResult : BattleActionDecisionResult
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }
}
