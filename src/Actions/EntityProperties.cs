/*
 * Scene component that hands battle actions and the timeline an entity's animator, its allowed
 * action types and its movement parts.
 */
using Code.Game.Gameplay.Player;
using KinematicCharacterController;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions
{
    public class EntityProperties : MonoBehaviour
    {
        public Animator animator;
        public BattleActionType[] battleActionTypes;
        public MovementController MovementController;
        public KinematicCharacterMotor KinematicCharacterMotor;
    }
}
