/*
 * Runs a hidden copy of an entity through an action as a repeating preview, apart from the
 * battle's own timeline. Simulate records the origin motor's pose and the origin animator's state,
 * and shows this object. On each player-loop update it then runs as many fixed ticks as unscaled
 * time allows, calling the supplied action, the copy's animator and physics in turn. When the
 * action reports done, the recorded state is restored so the preview starts over. Cancellation
 * ends the loop, restores the state again and hides the object.
 */
using System;
using System.Threading;
using Code.Game.Gameplay.Player;
using Cysharp.Threading.Tasks;
using KinematicCharacterController;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.HoloCopy
{
    public class HoloCop : MonoBehaviour
    {
        private Func<HoloCop, float, bool> _action;
        
        [SerializeField] private MovementController movementController;
        [SerializeField] private KinematicCharacterMotor motor;
        [SerializeField] private KinematicCharacterMotor originMotor;
        [SerializeField] private Animator animator;
        [SerializeField] private Animator originAnimator;

        public MovementController Controller => movementController;
        public Animator Animator => animator;

        private static readonly int VelocityForward = Animator.StringToHash("VelocityForward");
        private Vector3 _initialMotorPosition;
        private Quaternion _initialMotorRotation;
        private int _initialAnimationState;
        private float _initialNormalizedTime;

        private void Snapshot()
        {
            _initialMotorPosition = originMotor.TransientPosition;
            _initialMotorRotation = originMotor.TransientRotation;
            AnimatorStateInfo animatorState = originAnimator.GetCurrentAnimatorStateInfo(0);
            _initialAnimationState = animatorState.shortNameHash;
            _initialNormalizedTime = animatorState.normalizedTime;
            // Copying the speed parameter and playing the same state at its normalized time, then
            // Update(0), puts the copy in the origin's pose at once rather than on its next
            // update.
            animator.SetFloat(VelocityForward, originAnimator.GetFloat(VelocityForward));
            animator.Play(_initialAnimationState, 0, _initialNormalizedTime);
            animator.Update(0f);
        }

        private void ReturnToSnapshot()
        {
            animator.Play(_initialAnimationState, 0, _initialNormalizedTime);
            animator.Update(0f);
            animator.transform.localPosition = Vector3.zero;
            animator.transform.localRotation = Quaternion.identity;
            originMotor.SetPositionAndRotation(_initialMotorPosition, _initialMotorRotation, true);
            Physics.SyncTransforms();
        }
        
        public async UniTask Simulate(Func<HoloCop, float, bool> action, CancellationToken ctx)
        {
            _action = action;
            float accumulator = 0f;
            Snapshot();

            try
            {
                gameObject.SetActive(true);
                
                while (!ctx.IsCancellationRequested)
                {
                    await UniTask.Yield(PlayerLoopTiming.Update, ctx);
                    // Unscaled time keeps the preview running whatever Time.timeScale is. For
                    // example, a 0.04 s frame runs two ticks and carries about 0.0067 s forward.
                    accumulator += Time.unscaledDeltaTime;
                    while (accumulator >= Timeline.BattleTimeline.TickDelta)
                    {
                        accumulator -= Timeline.BattleTimeline.TickDelta;
                        // A null action ends the preview, and the finally block still restores the
                        // snapshot and hides the copy.
                        if (_action == null) return;
                        bool result = _action.Invoke(this, Timeline.BattleTimeline.TickDelta);
                        animator.Update(Timeline.BattleTimeline.TickDelta);
                        Physics.Simulate(Timeline.BattleTimeline.TickDelta);
                        Physics.SyncTransforms();
                        // A true result from the action restarts the preview from the snapshot on
                        // the next tick.
                        if(result) ReturnToSnapshot();
                    }
                }
            }
            finally
            {
                ReturnToSnapshot();
                gameObject.SetActive(false);
            }
        }
    }
}
