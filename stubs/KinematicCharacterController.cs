// Stand-in for KinematicCharacterController: a motor moved by its controller's velocity and rotation, and the system that steps the motors.
using System.Collections.Generic;
using UnityEngine;

namespace KinematicCharacterController
{
    public interface ICharacterController
    {
        void UpdateRotation(ref Quaternion currentRotation, float deltaTime);
        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);
    }

    /// <summary>
    /// Keeps its pose on its transform; joins the system when it wakes.
    /// </summary>
    public class KinematicCharacterMotor : MonoBehaviour
    {
        public ICharacterController CharacterController;
        public Vector3 BaseVelocity;

        public Vector3 TransientPosition => transform.position;
        public Quaternion TransientRotation => transform.rotation;
        public Vector3 CharacterUp => transform.rotation * Vector3.up;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool bypassInterpolation = true)
        {
            transform.position = position;
            transform.rotation = rotation;
        }

        private void Awake() => KinematicCharacterSystem.CharacterMotors.Add(this);

        private void OnDestroy() => KinematicCharacterSystem.CharacterMotors.Remove(this);
    }

    public class PhysicsMover : MonoBehaviour
    {
    }

    public static class KinematicCharacterSystem
    {
        public static readonly List<KinematicCharacterMotor> CharacterMotors = new List<KinematicCharacterMotor>();
        public static readonly List<PhysicsMover> PhysicsMovers = new List<PhysicsMover>();

        /// <summary>
        /// Turns each motor to its controller's rotation and moves it by its controller's velocity.
        /// </summary>
        public static void Simulate(float deltaTime, List<KinematicCharacterMotor> motors, List<PhysicsMover> movers)
        {
            foreach (KinematicCharacterMotor motor in motors)
            {
                if (motor.CharacterController == null) continue;
                Quaternion rotation = motor.TransientRotation;
                motor.CharacterController.UpdateRotation(ref rotation, deltaTime);
                Vector3 velocity = motor.BaseVelocity;
                motor.CharacterController.UpdateVelocity(ref velocity, deltaTime);
                motor.BaseVelocity = velocity;
                motor.SetPositionAndRotation(motor.TransientPosition + velocity * deltaTime, rotation);
            }
        }
    }
}
