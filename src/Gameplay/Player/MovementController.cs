using KinematicCharacterController;
using UnityEngine;

namespace Code.Game.Gameplay.Player
{
    /// <summary>
    /// Character controller of a KinematicCharacterMotor: moves at MoveVector times
    /// MaxStableMoveSpeed and turns to Look.
    /// </summary>
    public class MovementController : MonoBehaviour, ICharacterController
    {
        public KinematicCharacterMotor Motor;
        public float MaxStableMoveSpeed = 6f;

        private Vector3 _moveInputVector;
        private Quaternion _lookInput;

        private void Awake()
        {
            Motor.CharacterController = this;
            // Keeps the current facing until the first inputs arrive.
            _lookInput = Motor.TransientRotation;
        }

        public void SetInputs(ref AICharacterInputs inputs)
        {
            _moveInputVector = inputs.MoveVector;
            _lookInput = inputs.Look;
        }

        public void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime) => currentVelocity = _moveInputVector * MaxStableMoveSpeed;

        public void UpdateRotation(ref Quaternion currentRotation, float deltaTime) => currentRotation = _lookInput;
    }

    /// <summary>
    /// Inputs of a character not steered by a player's controls.
    /// </summary>
    public struct AICharacterInputs
    {
        public Vector3 MoveVector;
        public Quaternion Look;
    }
}
