/*
 * Moves an entity along a NavMesh path toward a decided position, one fixed battle tick at a time.
 * MountAndGetFrames computes the path corners and an estimated tick count into a
 * MovementBattleActionData. Tick then advances that data's corner index, feeds steering inputs to
 * the entity's movement controller and steps the kinematic character system. It returns true,
 * after zeroing inputs and velocity, once the entity is within StoppingDistance of the last corner
 * or when there is no path.
 */
using Code.Game.Gameplay.Player;
using Code.OfficeGame.BattleMode.Actions.Deciders;
using KinematicCharacterController;
using UnityEngine;
using UnityEngine.AI;

namespace Code.OfficeGame.BattleMode.Actions
{
    public class BattleActionMove : BattleAction
    {
        /// <summary>
        /// Horizontal radius of 0.15 units within which a corner counts as reached. The same value
        /// is the slack taken off the frame estimate.
        /// </summary>
        private const float StoppingDistance = 0.15f;

        public override bool Tick(float tickDelta, EntityProperties entity, BattleActionDecisionResult battleActionDecisionResult, BattleActionData battleActionData)
        {
            MovementBattleActionData movementData = (MovementBattleActionData)battleActionData;
            MovementController movementController = entity.MovementController;
        
            // No path was mounted (Corners is null) or the path is already walked, so the action
            // ends at once without stepping the simulation.
            if (movementData.Corners == null || movementData.CurrentCornerIndex >= movementData.Corners.Length)
            {
                StopMovementAndFinish(movementController);
                return true;
            }

            Vector3 currentPosition = entity.KinematicCharacterMotor.TransientPosition;

            // Passes every corner already within StoppingDistance on the XZ plane. For example,
            // from (0,0,0) a corner at (0.1,0,0.1) has squared distance 0.02, under 0.0225, so it
            // is skipped.
            while (movementData.CurrentCornerIndex < movementData.Corners.Length)
            {
                Vector3 toCorner = movementData.Corners[movementData.CurrentCornerIndex] - currentPosition;
                toCorner.y = 0f;
            
                if (toCorner.sqrMagnitude <= (StoppingDistance * StoppingDistance))
                    movementData.CurrentCornerIndex++;
                else 
                    break;
            }

            if (movementData.CurrentCornerIndex >= movementData.Corners.Length)
            {
                StopMovementAndFinish(entity.MovementController);
                // On this path the character system is still stepped once, so the finishing tick
                // advances the scene like any other tick.
                KinematicCharacterSystem.Simulate(tickDelta, KinematicCharacterSystem.CharacterMotors, KinematicCharacterSystem.PhysicsMovers);
                return true;
            }

            Vector3 currentTarget = movementData.Corners[movementData.CurrentCornerIndex];
            Vector3 toTarget = currentTarget - currentPosition;
            toTarget.y = 0f;
            float distanceToTarget = toTarget.magnitude;

            // Guards the division. A target practically underfoot gives a zero move vector, and
            // the look keeps the current rotation.
            Vector3 desiredDirection = distanceToTarget > 0.0001f ? (toTarget / distanceToTarget) : Vector3.zero;

            float maxStepDistance = movementController.MaxStableMoveSpeed * tickDelta;
            // On the last corner the input is scaled down so a full-speed step would not
            // overshoot. With MaxStableMoveSpeed 6, a tick covers 0.1, so a target 0.05 away gives
            // a scale of 0.5.
            float speedScale = (movementData.CurrentCornerIndex == movementData.Corners.Length - 1) && distanceToTarget < maxStepDistance && maxStepDistance > 0f
                ? distanceToTarget / maxStepDistance
                : 1f;

            AICharacterInputs inputs = new AICharacterInputs 
            { 
                MoveVector = desiredDirection * speedScale,
                Look = desiredDirection.sqrMagnitude > 0.0001f
                    ? Quaternion.LookRotation(desiredDirection, movementController.Motor.CharacterUp)
                    : movementController.Motor.TransientRotation
            };
        
            movementController.SetInputs(ref inputs);
            // Steps every motor and mover registered with KinematicCharacterSystem by one tick,
            // using the inputs just set.
            KinematicCharacterSystem.Simulate(tickDelta, KinematicCharacterSystem.CharacterMotors, KinematicCharacterSystem.PhysicsMovers);

            Vector3 updatedPosition = movementController.Motor.TransientPosition;
            Vector3 toFinalDestination = movementData.Corners[^1] - updatedPosition;
            toFinalDestination.y = 0f;

        
            // The move finishes only when the final corner is the current one and, after the step,
            // it lies within StoppingDistance horizontally.
            if (movementData.CurrentCornerIndex >= movementData.Corners.Length - 1 && toFinalDestination.sqrMagnitude <= (StoppingDistance * StoppingDistance))
            {
                StopMovementAndFinish(movementController);
                return true;
            }
        
            return false;
        }

        private void StopMovementAndFinish(MovementController movementController)
        {
            Debug.Log("MovementFinished");
            AICharacterInputs stopInputs = new AICharacterInputs 
            { 
                MoveVector = Vector3.zero,
                Look = movementController.Motor.TransientRotation
            };
            movementController.SetInputs(ref stopInputs);
            // Zeroing BaseVelocity as well as the inputs leaves no leftover speed for the next
            // action.
            movementController.Motor.BaseVelocity = Vector3.zero;
        }

        public override BattleActionType ActionType => BattleActionType.Move;
        public override DeciderType DeciderType => DeciderType.Position;

        public override BattleActionData MountAndGetFrames(EntityProperties entity, BattleActionDecisionResult result)
        {
            MovementBattleActionData movementData = new MovementBattleActionData();
            Vector3 currentPosition = entity.KinematicCharacterMotor.TransientPosition;
            NavMeshPath path = new NavMeshPath();
            PositionBattleActionDeciderResult positionResult = (PositionBattleActionDeciderResult)result;

            // A target within StoppingDistance, a path that is not found and an empty path all
            // mount no corners and zero TotalFrames, so Tick finishes on its first call.
            if ((positionResult.Position - currentPosition).sqrMagnitude > (StoppingDistance * StoppingDistance) && NavMesh.CalculatePath(currentPosition, positionResult.Position, NavMesh.AllAreas, path) && path.corners.Length > 0)
            {
                movementData.Corners = path.corners;
                // corners[0] is the path's start point, so walking begins at the next corner when
                // there is one.
                movementData.CurrentCornerIndex = movementData.Corners.Length > 1 ? 1 : 0;
                movementData.TotalFrames = CalculatePathFrames(movementData.Corners, entity.MovementController);
            }
            else
            {
                movementData.TotalFrames = 0;
            }
        
            return movementData;
        }

        private int CalculatePathFrames(Vector3[] corners, MovementController movementController)
        {
            if (corners == null || corners.Length < 2) return 0;
        
            float pathLength = 0f;
            for (int i = 1; i < corners.Length; i++)
            {
                Vector3 segment = corners[i] - corners[i - 1];
                segment.y = 0f;
                pathLength += segment.magnitude;
            }

            // For example, corners (0,0,0), (3,0,0), (3,0,4) give a length of 7. Minus 0.15 that
            // is 6.85, and at 0.1 per tick it becomes ceil(68.5) = 69 frames.
            float travelDistance = Mathf.Max(0f, pathLength - StoppingDistance);
            float speed = movementController.MaxStableMoveSpeed * Timeline.BattleTimeline.TickDelta;
            if (speed <= 0.0001f) return 0;
        
            return Mathf.CeilToInt(travelDistance / speed);
        }
    }
}
