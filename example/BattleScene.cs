using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Code.Game.Gameplay.Player;
using Code.OfficeGame.BattleMode;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Actions.HoloCopy;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.UI;
using KinematicCharacterController;
using UnityEngine;
using UnityEngine.UI;

namespace BattleModeExample
{
    /// <summary>
    /// Unity's part: what the battle scene holds, the frames, and the player's mouse and menu
    /// clicks; the screen is read back from the scene's own objects.
    /// </summary>
    public class BattleScene
    {
        public const float FrameTime = 1f / 60f;

        public readonly EntityProperties Hero;
        public readonly EntityProperties Guard;
        public readonly BattleEntryPoint EntryPoint;
        private readonly Camera _camera;
        private readonly Text _frameText;
        private readonly BattleActionDecisionPanel _decisionPanel;
        private readonly List<Button> _buttons = new List<Button>();

        public BattleScene()
        {
            EngineHost.NewScene();

            BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(100f, 1f, 100f);
            _camera = new GameObject("Main Camera").AddComponent<Camera>();
            _camera.transform.position = new Vector3(0f, 10f, -10f);

            Hero = CreateEntity("Hero", new Vector3(0f, 0f, 0f), BattleActionType.Wait, BattleActionType.Move);
            Guard = CreateEntity("Guard", new Vector3(5f, 0f, 5f), BattleActionType.Wait);

            // The holo copy is hidden until a preview runs; its model has an Animator of its own.
            GameObject holoCopObject = new GameObject("HoloCop");
            holoCopObject.SetActive(false);
            HoloCop holoCop = holoCopObject.AddComponent<HoloCop>();
            Animator holoCopAnimator = new GameObject("HoloCopModel").AddComponent<Animator>();
            holoCopAnimator.transform.parent = holoCopObject.transform;
            Serialize(holoCop, "movementController", Hero.MovementController);
            Serialize(holoCop, "motor", Hero.KinematicCharacterMotor);
            Serialize(holoCop, "originMotor", Hero.KinematicCharacterMotor);
            Serialize(holoCop, "animator", holoCopAnimator);
            Serialize(holoCop, "originAnimator", Hero.animator);

            // The marker prefab is an asset, so it takes no part in the scene.
            GameObject markerPrefab = new GameObject("Marker");
            markerPrefab.SetActive(false);
            PlayerDecisionMarkerConfig markerConfig = new PlayerDecisionMarkerConfig { PlayerDecisionMarkerPrefab = markerPrefab.AddComponent<PlayerDecisionMarker>() };
            Resources.Put("Configs/PlayerDecisionMarker", markerConfig);

            BattleTimelinePanel timelinePanel = new GameObject("TimelinePanel").AddComponent<BattleTimelinePanel>();
            _frameText = new GameObject("FrameText").AddComponent<Text>();
            _frameText.transform.parent = timelinePanel.transform;
            Serialize(timelinePanel, "frameText", _frameText);

            _decisionPanel = new GameObject("DecisionPanel").AddComponent<BattleActionDecisionPanel>();
            Serialize(_decisionPanel, "actionButtons", new[] { BattleActionType.Wait, BattleActionType.Move }.Select(actionType =>
            {
                Button button = new GameObject(actionType.ToString()).AddComponent<Button>();
                button.transform.parent = _decisionPanel.transform;
                _buttons.Add(button);
                return new BattleActionDecisionPanel.ActionButton { ActionType = actionType, Button = button };
            }).ToArray());

            EntryPoint = new GameObject("BattleEntryPoint").AddComponent<BattleEntryPoint>();
            Serialize(EntryPoint, "entities", new List<EntityProperties> { Hero, Guard });
            Serialize(EntryPoint, "playerEntity", Hero);
            Serialize(EntryPoint, "playerHoloCop", holoCop);
            Serialize(EntryPoint, "timelinePanel", timelinePanel);
            Serialize(EntryPoint, "decisionPanel", _decisionPanel);
        }

        public string FrameText => _frameText.text;

        /// <summary>
        /// Names of the menu's visible buttons; empty while the menu is closed.
        /// </summary>
        public string[] MenuButtons => _buttons.Where(b => b.gameObject.activeInHierarchy).Select(b => b.name).ToArray();

        public Vector3[] ShownMarkers => Object.FindObjectsOfType<PlayerDecisionMarker>().Select(m => m.transform.position).ToArray();

        public void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.RunFrame(FrameTime);
        }

        /// <summary>
        /// Clicks a visible button of the open menu, then runs a frame; false if there is none.
        /// </summary>
        public bool Click(string buttonName)
        {
            Button button = _buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.name == buttonName);
            button?.onClick.Invoke();
            RunFrames(1);
            return button != null;
        }

        /// <summary>
        /// Turns the main camera to look at the ground point (x, 0, z), then runs a frame.
        /// </summary>
        public void Aim(float x, float z)
        {
            _camera.transform.rotation = Quaternion.LookRotation(new Vector3(x, 0f, z) - _camera.transform.position, Vector3.up);
            RunFrames(1);
        }

        /// <summary>
        /// Presses a mouse button (0 left, 1 right), then runs a frame.
        /// </summary>
        public void PressMouseButton(int button)
        {
            Input.PressMouseButton(button);
            RunFrames(1);
        }

        /// <summary>
        /// Destroys the start, which ends the battle, and runs a frame.
        /// </summary>
        public void End()
        {
            Object.Destroy(EntryPoint.gameObject);
            RunFrames(1);
        }

        private static EntityProperties CreateEntity(string name, Vector3 position, params BattleActionType[] actionTypes)
        {
            GameObject entity = new GameObject(name);
            entity.transform.position = position;
            EntityProperties properties = entity.AddComponent<EntityProperties>();
            properties.battleActionTypes = actionTypes;
            properties.animator = entity.AddComponent<Animator>();
            properties.KinematicCharacterMotor = entity.AddComponent<KinematicCharacterMotor>();
            properties.MovementController = entity.AddComponent<MovementController>();
            properties.MovementController.Motor = properties.KinematicCharacterMotor;
            return properties;
        }

        /// <summary>
        /// Fills a private serialized field, as scene loading would.
        /// </summary>
        public static void Serialize(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
