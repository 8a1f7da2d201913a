/*
 * Drives the example battle through BattleScene frame by frame, clicking menu buttons, aiming at
 * ground points and pressing mouse buttons, then checks the menu, the frame counter text, the move
 * markers and the Hero's position. One frame runs before each test body, so the behaviours are
 * awake and started before the first click.
 */
using BattleModeExample;
using UnityEngine;
using Xunit;

// The scene and its frames are the engine's one global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The battle loop, Wait, Move and its preview, through the start as the example builds the scene.
    /// </summary>
    public class BattleTests
    {
        private readonly BattleScene _scene = new BattleScene();

        public BattleTests() => _scene.RunFrames(1);

        [Fact]
        public void Waits_AskBothEntitiesAgainAfter120Frames_UntilTheStartIsDestroyed()
        {
            Assert.Equal(new[] { "Wait", "Move" }, _scene.MenuButtons);
            Assert.True(_scene.Click("Wait"));
            // After the first entity waits, the next menu offers only Wait, so the click on Move
            // is expected to return false.
            Assert.Equal(new[] { "Wait" }, _scene.MenuButtons);
            Assert.False(_scene.Click("Move"));
            Assert.True(_scene.Click("Wait"));

            // Both entities have waited, so the menu stays closed until the counter reaches 120.
            _scene.RunFrames(119);
            Assert.Equal("119", _scene.FrameText);
            Assert.Empty(_scene.MenuButtons);
            _scene.RunFrames(1);
            Assert.Equal("120", _scene.FrameText);
            Assert.Equal(new[] { "Wait", "Move" }, _scene.MenuButtons);
            Assert.True(_scene.Click("Wait"));
            Assert.Equal(new[] { "Wait" }, _scene.MenuButtons);
            Assert.True(_scene.Click("Wait"));

            _scene.RunFrames(10);
            // End comes 10 frames into the next round, so the counter stays at 130 through the 200
            // frames that follow.
            _scene.End();
            _scene.RunFrames(200);
            Assert.Equal("130", _scene.FrameText);
            Assert.Empty(_scene.MenuButtons);
        }

        [Fact]
        public void End_WhileChoosingTheMovePoint_DoesNotOpenTheMenuAgain()
        {
            Assert.True(_scene.Click("Move"));
            _scene.Aim(3f, 4f);
            _scene.End();
            _scene.RunFrames(2);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.Empty(_scene.MenuButtons);
            Assert.Empty(_scene.ShownMarkers);
        }

        [Fact]
        public void Move_ToTheClickedGroundPoint_WalksThereAndAsksAgain()
        {
            Assert.True(_scene.Click("Move"));
            _scene.Aim(3f, 4f);
            Assert.Equal("(3.00, 0.00, 4.00)", Assert.Single(_scene.ShownMarkers).ToString());
            _scene.PressMouseButton(0);
            Assert.Empty(_scene.ShownMarkers);
            Assert.True(_scene.Click("Wait"));

            // The walk covers the 5 units from the origin to (3, 0, 4); 48 frames still leave the
            // menu closed, and the 49th ends the move within 0.15 of the point.
            _scene.RunFrames(48);
            Assert.Empty(_scene.MenuButtons);
            _scene.RunFrames(1);
            Assert.Equal(new[] { "Wait", "Move" }, _scene.MenuButtons);
            Assert.Equal("49", _scene.FrameText);
            Assert.True((_scene.Hero.transform.position - new Vector3(3f, 0f, 4f)).magnitude <= 0.15f);
        }

        [Fact]
        public void Move_WhileChoosing_PreviewsTheWalkAndBackRestoresTheHero()
        {
            Assert.True(_scene.Click("Move"));
            _scene.Aim(3f, 4f);
            // The expected positions put the preview at 0.1 per frame: 25 frames cover 2.5 of the
            // 5 units, which is (1.5, 0, 2).
            _scene.RunFrames(25);
            Assert.Equal("(1.50, 0.00, 2.00)", _scene.Hero.transform.position.ToString());
            // A run of the preview ends at the point and starts again from where the Hero stood.
            _scene.RunFrames(24);
            Assert.Equal("(0.00, 0.00, 0.00)", _scene.Hero.transform.position.ToString());
            _scene.RunFrames(10);

            _scene.PressMouseButton(1);
            Assert.Equal(new[] { "Wait", "Move" }, _scene.MenuButtons);
            Assert.Empty(_scene.ShownMarkers);
            // The stopped preview puts the Hero back when it next resumes, before anything else runs.
            _scene.RunFrames(1);
            Assert.Equal("(0.00, 0.00, 0.00)", _scene.Hero.transform.position.ToString());
            // The counter does not advance while the menu waits for a choice, so it still reads 0.
            Assert.Equal("0", _scene.FrameText);
        }

        [Fact]
        public void Move_ToAPointWithinStoppingDistance_EndsOnTheFirstFrame()
        {
            Assert.True(_scene.Click("Move"));
            // A point 0.1 away is within the stopping distance, so the move ends after one frame
            // and the menu returns at 1.
            _scene.Aim(0.1f, 0f);
            _scene.PressMouseButton(0);
            Assert.True(_scene.Click("Wait"));
            _scene.RunFrames(1);
            Assert.Equal("1", _scene.FrameText);
            Assert.Equal(new[] { "Wait", "Move" }, _scene.MenuButtons);
        }
    }
}
