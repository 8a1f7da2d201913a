/*
 * Tests an entity's body-part boxes for overlaps with colliders on the HitBox layer and reports
 * each newly touched object once. Awake switches the boxes off, and they serve only as shapes for
 * an overlap query. A set of already-hit objects filters out repeats across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Code.OfficeGame.BattleMode.HitBoxes
{
    public class EntityHitBoxes : MonoBehaviour
    {
        [SerializeField] private Dictionary<HitBoxPartType, BoxCollider> bodyParts;
            
        private readonly Collider[] _hitResults = new Collider[8];
        private readonly HashSet<GameObject> _alreadyHitTargets = new HashSet<GameObject>();
        private LayerMask _hitBoxLayerMask;

        private void Awake()
        {
            foreach (BoxCollider bodyPart in bodyParts.Values)
                bodyPart.enabled = false;

            _hitBoxLayerMask = LayerMask.GetMask("HitBox"); 
        }
        
        public void CheckHitsForCurrentFrame(Action<Collider> onNewTargetHit, HitBoxPartType hitBoxPartType)
        {
            BoxCollider bodyPart = bodyParts[hitBoxPartType];
            var bodyPartTransform = bodyPart.transform;
            Vector3 worldCenter = bodyPartTransform.TransformPoint(bodyPart.center);
            // Half extents in world scale. A size of (1,2,1) with a lossy scale of (2,1,1) gives
            // (1,1,0.5).
            Vector3 halfExtents = Vector3.Scale(bodyPart.size * 0.5f, bodyPartTransform.lossyScale);
            // The query fills the eight-slot buffer, so at most eight colliders are reported per
            // check.
            int count = Physics.OverlapBoxNonAlloc(
                worldCenter, 
                halfExtents, 
                _hitResults, 
                bodyPartTransform.rotation, 
                _hitBoxLayerMask,
                QueryTriggerInteraction.Collide
            );

            for (int i = 0; i < count; i++)
            {
                var hit = _hitResults[i];
                // Skips colliders in this entity's own hierarchy so it cannot hit itself.
                if(hit.transform.root == transform.root) continue;
                
                // HashSet.Add returns false for an object already recorded, so the callback fires
                // only the first time a target is touched.
                if (_alreadyHitTargets.Add(hit.gameObject)) onNewTargetHit?.Invoke(hit);
            }
        }
    }
}
