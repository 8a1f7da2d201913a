/*
 * Per-entity state for a move: the NavMesh path corners and the index of the corner currently
 * being walked to, which Tick advances.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Code.OfficeGame.BattleMode.Actions
{
    public class MovementBattleActionData : BattleActionData
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public NavMeshPath Path;
        public Vector3[] Corners;
        public int CurrentCornerIndex;
    }
}
