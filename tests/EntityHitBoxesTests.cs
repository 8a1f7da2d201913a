/*
 * Builds an attacker with hit boxes and a few other boxes, runs one frame so the Awake of
 * EntityHitBoxes runs, then checks which colliders a right-hand hit check reports.
 */
using System.Collections.Generic;
using BattleModeExample;
using Code.OfficeGame.BattleMode.HitBoxes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// EntityHitBoxes as a scene sets it up: body parts filled, Awake run by the first frame.
    /// </summary>
    public class EntityHitBoxesTests
    {
        [Fact]
        public void CheckHits_ReportsAnotherEntitysHitBoxInReachOnce()
        {
            EngineHost.NewScene();
            LayerMask.DefineLayer(6, "HitBox");
            GameObject attacker = new GameObject("Attacker");
            EntityHitBoxes hitBoxes = attacker.AddComponent<EntityHitBoxes>();
            BoxCollider hand = Box(attacker, new Vector3(1f, 1f, 0f), 6);
            // A second box of the attacker's own, overlapping the hand, which the expected hits
            // leave out.
            Box(attacker, new Vector3(0.8f, 1f, 0f), 6);
            BoxCollider target = Box(new GameObject("Target"), new Vector3(1.5f, 1f, 0f), 6);
            // The wall overlaps the hand but sits on layer 0, and the far target is 2 units off,
            // so neither is in the expected hits.
            Box(new GameObject("Wall"), new Vector3(1.2f, 1f, 0f), 0);
            Box(new GameObject("FarTarget"), new Vector3(3f, 1f, 0f), 6);
            BattleScene.Serialize(hitBoxes, "bodyParts", new Dictionary<HitBoxPartType, BoxCollider> { [HitBoxPartType.RightHand] = hand });
            EngineHost.RunFrame(BattleScene.FrameTime);
            // Awake turns the listed body part's collider off before any check.
            Assert.False(hand.enabled);

            List<Collider> hits = new List<Collider>();
            hitBoxes.CheckHitsForCurrentFrame(hits.Add, HitBoxPartType.RightHand);
            // The second check in the same frame must add nothing, so the target appears once.
            hitBoxes.CheckHitsForCurrentFrame(hits.Add, HitBoxPartType.RightHand);

            Assert.Equal(new Collider[] { target }, hits);
        }

        /// <summary>
        /// A box of 0.5 on a child of the entity, so that its root is the entity.
        /// </summary>
        private static BoxCollider Box(GameObject entity, Vector3 position, int layer)
        {
            BoxCollider box = new GameObject(entity.name + "Box") { layer = layer }.AddComponent<BoxCollider>();
            box.transform.parent = entity.transform;
            box.transform.position = position;
            box.size = new Vector3(0.5f, 0.5f, 0.5f);
            return box;
        }
    }
}
