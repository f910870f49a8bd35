/*
 * Pairs a scene GameObject with the latest plane anchor it mirrors.
 */
using UnityEngine;

namespace InsightAR
{
    public class InsightARPlaneAnchorGameObject
    {
        public GameObject gameObject;
        public InsightARPlaneAnchor planeAnchor;
    }
}
