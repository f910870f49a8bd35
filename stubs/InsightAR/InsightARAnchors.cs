// Stand-in for the InsightAR SDK's anchor data (the device's AR is not on this machine): the
// plane and hit anchors as the session reports them, and the raw anchor record with its
// column-major transform.
using System;
using UnityEngine;

namespace InsightAR
{
    public struct InsightARPlaneAnchor
    {
        public string identifier;
        public Vector3 center;
        public Quaternion rotation;
        public Vector3 extent;
        public bool isValid;
    }

    public struct InsightARUserHitAnchor
    {
        public string identifier;
        public Vector3 position;
        public bool isValid;
    }

    public struct InsightARVector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }

    public struct InsightARMatrix4x4
    {
        public InsightARVector4 column0;
        public InsightARVector4 column1;
        public InsightARVector4 column2;
        public InsightARVector4 column3;
    }

    public struct InsightARAnchorData
    {
        public IntPtr identifier;
        public InsightARMatrix4x4 transform;
        // w is unused in these two.
        public InsightARVector4 center;
        public InsightARVector4 extent;
        public bool isValid;
    }
}
