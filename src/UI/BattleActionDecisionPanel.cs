/*
 * Turns button clicks into an awaitable choice. Awake wires each button to complete whichever
 * completion source is current. GetDecision makes a fresh source for each call. SetEntityInfo
 * hides the buttons whose action the entity lacks. A click while no GetDecision is waiting, or
 * after the current one has been answered, changes nothing: a null source is skipped, and
 * TrySetResult on a completed source does nothing.
 */
using System;
using System.Threading;
using Code.OfficeGame.BattleMode.Actions;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Code.OfficeGame.BattleMode.UI
{
    /// <summary>
    /// The action menu: a button per action type, of which only the current entity's actions are
    /// shown; the button clicked is the decision.
    /// </summary>
    public class BattleActionDecisionPanel : MonoBehaviour
    {
        [SerializeField] private ActionButton[] actionButtons;

        private UniTaskCompletionSource<BattleActionType> _decision;

        private void Awake()
        {
            foreach (ActionButton actionButton in actionButtons)
            {
                // The type is copied into a local, so the listener keeps the value it had at
                // Awake.
                BattleActionType actionType = actionButton.ActionType;
                actionButton.Button.onClick.AddListener(() => _decision?.TrySetResult(actionType));
            }
        }

        public void SetEntityInfo(BattleActionType[] battleActionTypes)
        {
            foreach (ActionButton actionButton in actionButtons)
                actionButton.Button.gameObject.SetActive(Array.IndexOf(battleActionTypes, actionButton.ActionType) >= 0);
        }

        public UniTask Open(CancellationToken ctx) => Show(true, ctx);

        public UniTask Close(CancellationToken ctx) => Show(false, ctx);

        public async UniTask<BattleActionType> GetDecision(CancellationToken ctx)
        {
            // The local keeps the cancel callback bound to this call's source, even after a later
            // call replaces _decision.
            UniTaskCompletionSource<BattleActionType> decision = _decision = new UniTaskCompletionSource<BattleActionType>();
            // Disposing the registration once the await finishes keeps a later cancellation away
            // from a source that is already answered.
            using (ctx.Register(() => decision.TrySetCanceled()))
                return await decision.Task;
        }

        private UniTask Show(bool visible, CancellationToken ctx)
        {
            // On a cancelled token, Open and Close throw OperationCanceledException and leave the
            // visibility unchanged.
            ctx.ThrowIfCancellationRequested();
            gameObject.SetActive(visible);
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// A menu button and the action it chooses.
        /// </summary>
        [Serializable]
        public class ActionButton
        {
            public BattleActionType ActionType;
            public Button Button;
        }
    }
}
