/*
 * Turns the scene's references into a running battle. Start builds the camera state, the marker
 * pool and one timeline over a Wait and a Move action, with an as-is decider and a position
 * decider. It then starts the timeline's loop without awaiting it. The serialized fields must be
 * filled before Start runs, as scene loading or BattleScene.Serialize does. Destroying this object
 * cancels the loop's token, and that is how the battle ends.
 */
using System.Collections.Generic;
using System.Threading;
using Code.Game.OfficeGame.BattleMode;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.Actions.HoloCopy;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.Marker;
using Code.OfficeGame.BattleMode.Timeline;
using Code.OfficeGame.BattleMode.UI;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.OfficeGame.BattleMode
{
    /// <summary>
    /// Starts the battle from the scene's references and runs it until this object is destroyed.
    /// </summary>
    public class BattleEntryPoint : MonoBehaviour
    {
        [SerializeField] private List<EntityProperties> entities;
        [SerializeField] private EntityProperties playerEntity;
        [SerializeField] private HoloCop playerHoloCop;
        [SerializeField] private BattleTimelinePanel timelinePanel;
        [SerializeField] private BattleActionDecisionPanel decisionPanel;

        private CancellationTokenSource _battleCts;

        private void Start()
        {
            CameraStateMachine cameraStateMachine = new CameraStateMachine();
            cameraStateMachine.Enter(new CameraBattleModeState());
            // SingleConfig loads the marker config from Resources when it is constructed here, so
            // that asset must already be in place when Start runs.
            MarkerManager markerManager = new MarkerManager(new SingleConfig<PlayerDecisionMarkerConfig>());

            BattleTimeline battleTimeline = new BattleTimeline(
                timelinePanel,
                new BattleAction[] { new BattleActionWait(), new BattleActionMove() },
                new BattleActionDecider[] { new AsIsBattleActionDecider(), new PositionBattleActionDecider(markerManager, playerHoloCop, playerEntity) },
                decisionPanel,
                cameraStateMachine);

            // The source is kept in a field because OnDestroy needs it to stop the loop.
            _battleCts = new CancellationTokenSource();
            battleTimeline.RunBattleLoopAsync(entities, _battleCts.Token).Forget();
        }

        private void OnDestroy()
        {
            // The null checks cover an object that is destroyed before its Start ran, which leaves
            // the source unset.
            _battleCts?.Cancel();
            _battleCts?.Dispose();
        }
    }
}
