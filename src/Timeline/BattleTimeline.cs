/*
 * Drives a turn-based battle on a fixed 60-tick clock. RunBattleLoopAsync first has every entity
 * choose an action. It then alternates between playing ticks until at least one action finishes
 * and asking only those entities for new orders. Each choice goes through the decision panel and
 * the decider named by the action's DeciderType, and the result and the action's mounted data are
 * stored per EntityId for later ticks. Each tick steps every entity's action and animator, then
 * steps physics once and publishes the frame number to the timeline panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Code.Game.OfficeGame.BattleMode;
using Code.Infrastructure.Camera;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.UI;
using Cysharp.Threading.Tasks;
using R3;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Timeline
{
    public class BattleTimeline
    {
        private readonly BattleTimelinePanel _timelinePanel;
        public const int TicksPerSecond = 60;
        public const float TickDelta = 1f / TicksPerSecond; // 0.01666666... = 1/60

        private List<EntityProperties> _entities;
        private DisposableBag _battleSubscriptions;

        private Dictionary<BattleActionType, BattleAction> _battleActions;
        public ReadOnlyReactiveProperty<int> CurrentBattleFrame => _currentBattleFrame;
        private readonly ReactiveProperty<int> _currentBattleFrame = new ReactiveProperty<int>(0);

        /// <summary>
        /// Both maps need an entry for every battling entity before any tick runs, because
        /// SimulateSingleFrame indexes them directly. The first DecideActions call over all
        /// entities fills them.
        /// </summary>
        private Dictionary<EntityId, BattleActionDecisionResult> _actionDecisionResults = new Dictionary<EntityId, BattleActionDecisionResult>();
        private Dictionary<EntityId, BattleActionData> _battleActionDatas = new Dictionary<EntityId, BattleActionData>();
        private Dictionary<DeciderType, BattleActionDecider> _battleActionDeciders;
        private BattleActionDecisionPanel _battleActionDecisionPanel;
        private CameraStateMachine _cameraStateMachine;

        public BattleTimeline(
            BattleTimelinePanel timelinePanel, 
            IEnumerable<BattleAction> battleActions,
            IEnumerable<BattleActionDecider> battleActionDeciders,
            BattleActionDecisionPanel battleActionDecisionPanel,
            CameraStateMachine cameraStateMachine)
        {
            _cameraStateMachine = cameraStateMachine;
            _battleActionDecisionPanel = battleActionDecisionPanel;
            _timelinePanel = timelinePanel;
            // ToDictionary throws if two actions share an ActionType or two deciders share a
            // DeciderType.
            _battleActions = battleActions.ToDictionary(x => x.ActionType);
            _battleActionDeciders = battleActionDeciders.ToDictionary(x => x.DeciderType);
        }

        public async UniTask RunBattleLoopAsync(List<EntityProperties> entities, CancellationToken ctx)
        {
            _entities = entities;

            _currentBattleFrame.Value = 0;
            // The bag is a struct, so default gives an empty one for this battle's subscriptions,
            // and the finally block disposes it.
            _battleSubscriptions = default;

            try
            {
                _currentBattleFrame.Subscribe(_timelinePanel.OnFrameTick).AddTo(ref _battleSubscriptions);

                await DecideActions(_entities, ctx);

                while(!ctx.IsCancellationRequested)
                {
                    // Entities whose actions are still running keep their data and carry on from
                    // where they stopped in the next play.
                    List<EntityProperties> entitiesNeedOrders = await PlayTimelineUntilPause(ctx);
                    await DecideActions(entitiesNeedOrders, ctx);
                }
            }
            finally
            {
                _battleSubscriptions.Dispose();
            }
        }

        private async UniTask DecideActions(List<EntityProperties> entities, CancellationToken ctx)
        {
            foreach (EntityProperties entity in entities)
            {
                Debug.Log($"Deciding action for {entity.name}");
                EntityId entityId = entity.GetEntityId();

                _actionDecisionResults.Remove(entityId);
                // Entities are asked one after another, each awaiting its own player decision. The
                // result must be stored before its ActionType is used to look up the action.
                _actionDecisionResults[entityId] = await DecideAction(ctx, entity);
                
                _battleActionDatas.Remove(entityId);
                BattleActionDecisionResult decidedAction = _actionDecisionResults[entityId];
                BattleAction battleAction = _battleActions[decidedAction.ActionType];
                // The object returned here is the one later passed to every Tick, which changes it
                // in place.
                _battleActionDatas[entityId] = battleAction.MountAndGetFrames(entity, decidedAction);
            }
        }

        private async UniTask<List<EntityProperties>> PlayTimelineUntilPause(CancellationToken ctx)
        {
            float accumulator = 0f;
            List<EntityProperties> readyEntities = new List<EntityProperties>();

            while (readyEntities.Count == 0 && !ctx.IsCancellationRequested)
            {
                await UniTask.Yield(PlayerLoopTiming.Update, ctx);
                accumulator += Time.unscaledDeltaTime;
                
                // For example, a 0.04 s frame runs two ticks and keeps about 0.0067 s. Returning
                // on the first finished tick drops any leftover time, since the accumulator is
                // local to this call.
                while (accumulator >= TickDelta)
                {
                    accumulator -= TickDelta;
                    SimulateSingleFrame(readyEntities);
                    if (readyEntities.Count > 0) return readyEntities;
                }
            }

            return readyEntities;
        }

        private void SimulateSingleFrame(List<EntityProperties> outReadyEntities)
        {
            // The frame is incremented before the entities tick, so the first tick of a battle
            // publishes frame 1.
            _currentBattleFrame.Value++;

            foreach (EntityProperties entity in _entities)
            {
                EntityId entityId = entity.GetEntityId();
                BattleActionType decidedAction = _actionDecisionResults[entityId].ActionType;
                BattleAction battleAction = _battleActions[decidedAction];
                
                bool isDone = battleAction.Tick(TickDelta, entity, _actionDecisionResults[entityId], _battleActionDatas[entityId]);
                
                // Each animator is advanced by exactly one tick, right after its entity's action.
                entity.animator.Update(TickDelta);

                if (isDone)
                {
                    // Several entities can finish in the same tick, and all of them are returned
                    // together.
                    outReadyEntities.Add(entity);
                }
            }

            // Physics is stepped once per tick, after every entity has acted.
            Physics.Simulate(TickDelta);
            Physics.SyncTransforms();
        }

        private async UniTask<BattleActionDecisionResult> DecideAction(CancellationToken ctx, EntityProperties entity)
        {
            // The panel offers only the action types listed on this entity.
            _battleActionDecisionPanel.SetEntityInfo(entity.battleActionTypes);

            BattleActionType decidedAction = BattleActionType.None;
            
            BattleActionDecisionResult decision = null;
            // A None choice or a cancelled decider sends the player back to the action menu; a
            // cancelled battle leaves the loop and ends the decision.
            while (decidedAction == BattleActionType.None && !ctx.IsCancellationRequested)
            {
                // The cursor is confined and the camera flagged while the menu is open. The cast
                // requires the camera to be in CameraBattleModeState, or it throws.
                Cursor.lockState = CursorLockMode.Confined;
                ((CameraBattleModeState)_cameraStateMachine.CurrentBaseState).battleDeciding = true;
                await _battleActionDecisionPanel.Open(ctx);
                decidedAction = await _battleActionDecisionPanel.GetDecision(ctx);
                if (decidedAction == BattleActionType.None) continue;

                DeciderType deciderType = _battleActions[decidedAction].DeciderType;
                
                // Mount and Unmount bracket each run of the decider, including when the player
                // cancels back to the menu.
                _battleActionDeciders[deciderType].MountDecider();
                
                while (!ctx.IsCancellationRequested)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    ((CameraBattleModeState)_cameraStateMachine.CurrentBaseState).battleDeciding  = false;
                    await _battleActionDecisionPanel.Close(ctx);
                    decision = await _battleActionDeciders[deciderType].GetDecision();
                    if (decision.ResultCode == BattleActionDecisionResultCode.CancelDecision) decidedAction = BattleActionType.None;
                    
                    // A Deciding result asks again; Decided or CancelDecision ends the inner loop.
                    if (decision.ResultCode != BattleActionDecisionResultCode.Deciding) break;
                }
                
                _battleActionDeciders[deciderType].UnmountDecider();
            }
            
            // A cancelled battle surfaces as OperationCanceledException rather than as a partial
            // decision.
            ctx.ThrowIfCancellationRequested();
            if(decision == null) throw new ArgumentNullException(nameof(decision));
            // The chosen action type is written onto the decider's result, since deciders such as
            // the as-is one do not set it themselves.
            decision.ActionType = decidedAction;
            return decision;
        }
    }
}
