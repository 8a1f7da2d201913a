using System.Threading;
using Code.OfficeGame.BattleMode.Actions.HoloCopy;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.Marker;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.Actions.Deciders
{
    /// <summary>
    /// The player picks a ground point with the camera and the marker, while the holo copy
    /// previews the move there; left click confirms, right click goes back to the menu.
    /// </summary>
    public class PositionBattleActionDecider : BattleActionDecider
    {
        private readonly MarkerManager _markerManager;
        private readonly HoloCop _holoCop;
        private readonly EntityProperties _entity;
        private readonly BattleActionMove _previewMove = new BattleActionMove();

        private PlayerDecisionMarker _marker;
        private CancellationTokenSource _previewCts;
        private bool _hasAim;
        private Vector3 _aimedPoint;
        private BattleActionData _previewData;

        public PositionBattleActionDecider(MarkerManager markerManager, HoloCop holoCop, EntityProperties entity)
        {
            _markerManager = markerManager;
            _holoCop = holoCop;
            _entity = entity;
        }

        public override DeciderType DeciderType => DeciderType.Position;

        public override void MountDecider()
        {
            _marker = _markerManager.GetMarkerInstance();
            _hasAim = false;
            _previewData = null;
            _previewCts = new CancellationTokenSource();
            _holoCop.Simulate(PreviewStep, _previewCts.Token).Forget();
            IsMounted = true;
        }

        public override void UnmountDecider()
        {
            _previewCts.Cancel();
            _previewCts.Dispose();
            _markerManager.ReleaseMarkerInstance(_marker);
            IsMounted = false;
        }

        public override async UniTask<BattleActionDecisionResult> GetDecision()
        {
            await UniTask.Yield();

            PositionBattleActionDeciderResult result = new PositionBattleActionDeciderResult { ResultCode = BattleActionDecisionResultCode.Deciding };
            if (Input.GetMouseButtonDown(1))
            {
                result.ResultCode = BattleActionDecisionResultCode.CancelDecision;
                return result;
            }

            Transform cameraTransform = Camera.main.transform;
            if (!Physics.Raycast(new Ray(cameraTransform.position, cameraTransform.forward), out RaycastHit hit)) return result;

            _marker.Toggle(true);
            _marker.MoveMarker(hit.point);
            // A new aim starts the preview's run afresh.
            if (!_hasAim || (hit.point - _aimedPoint).sqrMagnitude > 0f) _previewData = null;
            _aimedPoint = hit.point;
            _hasAim = true;
            result.Position = hit.point;
            if (Input.GetMouseButtonDown(0)) result.ResultCode = BattleActionDecisionResultCode.Decided;
            return result;
        }

        /// <summary>
        /// One preview tick of the move toward the aimed point; a new run, or a new aim, starts
        /// from fresh action data. True ends the run, and the holo copy restores the entity.
        /// </summary>
        private bool PreviewStep(HoloCop holoCop, float tickDelta)
        {
            if (!_hasAim) return false;
            _previewData ??= _previewMove.MountAndGetFrames(_entity, new PositionBattleActionDeciderResult { Position = _aimedPoint });

            bool finished = _previewMove.Tick(tickDelta, _entity, null, _previewData);
            if (finished) _previewData = null;
            return finished;
        }
    }
}
