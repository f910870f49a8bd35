/// <summary>
/// Holds one key point's tuning data, read from GameData.KeyPoint_Data by id, and turns the
/// camera's pose into a progress value. Behaviour comes from five delegates that NewKeyPointManager
/// invokes with the point's id: three set-up hooks, updateKeyPoint every frame and finishKeyPoint
/// on request. UpdateKeyPointProgress, also run every frame by the manager, gives 0 while inactive,
/// -1 while running or finished, and for an active point a 0 to 1 score from how directly the
/// camera faces object A and where it sits relative to objects A, B and C.
/// </summary>
[System.Serializable]
public class NewKeyPoint
{
    public enum KeyPointState
    {
        KEYPOINT_INACTIVE,
        KEYPOINT_ACTIVE,
        KEYPOINT_RUNNING,
        KEYPOINT_FINISH
    }

    /// <summary>
    /// Defaults to KEYPOINT_INACTIVE, so progress stays 0 until something sets it to
    /// KEYPOINT_ACTIVE.
    /// </summary>
    public KeyPointState keyPointState;
    public int keyPointId;
    public int stepId;
    /// <summary>
    /// 0 to 1 while active; -1 in RUNNING and FINISH keeps those points below the 0 starting value
    /// of NewKeyPointManager.GetCurMaxKeyProgress.
    /// </summary>
    public float keyPointProgress;

    public NewGameCondition keyPointActiveCond;  // {QTE,locating}
    public NewGameCondition keyPointFinishCond;

    /// <summary>
    /// positionRange and positionTrigger are multiples of each edge distance, rotationRange and
    /// rotationTrigger are angles in degrees; UpdateKeyPointProgress maps both pairs linearly onto
    /// a score.
    /// </summary>
    public float positionRange;
    public float positionTrigger;
    public float rotationRange;
    public float rotationTrigger;
    /// <summary>
    /// Ratios that scale the distance from C to the A–B axis into the other three corner offsets of
    /// the target shape.
    /// </summary>
    public float down_up_ratio;
    public float left_up_ratio;
    public float right_up_ratio;

    public UnityEngine.Vector3 position_A;
    public UnityEngine.Vector3 position_B;
    public UnityEngine.Vector3 position_C;

    public UnityEngine.GameObject keyPointObjectA;
    public UnityEngine.GameObject keyPointObjectB;
    public UnityEngine.GameObject keyPointObjectC;

    public delegate void SetKeyPointActiveConditionHandler(int id);
    public SetKeyPointActiveConditionHandler setKeyPointActiveCondition;

    public delegate void SetKeyPointFinishConditionHandler(int id);
    public SetKeyPointFinishConditionHandler setKeyPointFinishCondition;

    public delegate void SetKeyPointObjectsHandler(int id);
    public SetKeyPointObjectsHandler setKeyPointObjects;

    public delegate void UpdateKeyPointHandler(int id);
    public UpdateKeyPointHandler updateKeyPoint;

    public delegate void FinishKeyPointHandler(int id);
    public FinishKeyPointHandler finishKeyPoint;

    public bool debugClick;

    public NewKeyPoint(int id)
    {
        keyPointId = id;
        // Every field comes from the same data row; each vector list must hold exactly three
        // numbers or ListToVector3 substitutes the zero vector.
        stepId = GameData.KeyPoint_Data.GetData(id).stepId;
        positionRange = GameData.KeyPoint_Data.GetData(id).positionRange;
        positionTrigger = GameData.KeyPoint_Data.GetData(id).positionTrigger;
        rotationRange = GameData.KeyPoint_Data.GetData(id).rotationRange;
        rotationTrigger = GameData.KeyPoint_Data.GetData(id).rotationTrigger;

        down_up_ratio = GameData.KeyPoint_Data.GetData(id).down_up_ratio;
        left_up_ratio = GameData.KeyPoint_Data.GetData(id).left_up_ratio;
        right_up_ratio = GameData.KeyPoint_Data.GetData(id).right_up_ratio;

        position_A = NewGameManager.ListToVector3(GameData.KeyPoint_Data.GetData(id).position_A);
        position_B = NewGameManager.ListToVector3(GameData.KeyPoint_Data.GetData(id).position_B);
        position_C = NewGameManager.ListToVector3(GameData.KeyPoint_Data.GetData(id).position_C);
    }

    public void UpdateKeyPointProgress()
    {
        switch (keyPointState)
        {
            case KeyPointState.KEYPOINT_INACTIVE:
                keyPointProgress = 0f; break;
            case KeyPointState.KEYPOINT_ACTIVE:
                {
                    UnityEngine.Vector3 Pa = keyPointObjectA.transform.position;
                    UnityEngine.Vector3 Pb = keyPointObjectB.transform.position;
                    UnityEngine.Vector3 Pc = keyPointObjectC.transform.position;
                    UnityEngine.Vector3 Pd = NewGameManager.instance.cameraTransform.position;
                    UnityEngine.Vector3 front = NewGameManager.instance.cameraTransform.forward.normalized;

                    #region rotationTest
                    // cameraAim runs from A to the camera; the angle lies between the camera's
                    // forward and the direction back to A, scaled by 360/6.283 into degrees, with
                    // the dot product clamped so Acos stays within -1 to 1.
                    UnityEngine.Vector3 cameraAim = Pd - Pa;
                    float rotationDegree = UnityEngine.Mathf.Acos(UnityEngine.Mathf.Clamp(UnityEngine.Vector3.Dot(front, -cameraAim.normalized), -1f, 1f)) / 6.283f * 360f;
                    // Example with rotationRange 10 and rotationTrigger 30: 5° gives 1, 20° gives
                    // 0.5, and 40° gives 0, which ends the calculation with progress 0.
                    float rotationProgress = (rotationDegree - rotationRange) / (rotationTrigger - rotationRange);
                    rotationProgress = 1f - UnityEngine.Mathf.Clamp01(rotationProgress);
                    if (rotationProgress == 0f)
                    {
                        keyPointProgress = 0f;
                        return;
                    }
                    #endregion

                    UnityEngine.Vector3 lineShiftA2B = (Pb - Pa).normalized;

                    #region calculateRectangle
                    // Camera distance along the A-to-B axis measured from A; outside 0.02 to 1.2
                    // progress is 0, and the lower bound also keeps the later division by this
                    // value away from zero.
                    float dotProductProjOnAaa = UnityEngine.Vector3.Dot(cameraAim, lineShiftA2B);
                    if ((dotProductProjOnAaa < 0.02f) || (dotProductProjOnAaa > 1.2f))
                    {
                        keyPointProgress = 0f;
                        return;
                    }

                    UnityEngine.Vector3 PaTrans2Pc = Pc - Pa;
                    float dotProductResult = UnityEngine.Vector3.Dot(PaTrans2Pc, lineShiftA2B);
                    // Foot of the perpendicular from C onto the A–B axis; PcTrans2feet points from
                    // that foot to C, and its length L sizes the whole shape.
                    UnityEngine.Vector3 PcOnLineAB = lineShiftA2B * dotProductResult + Pa;
                    UnityEngine.Vector3 PcTrans2feet = Pc - PcOnLineAB;
                    float PcTrans2feetLength = PcTrans2feet.magnitude;

                    float rectangleWidth = PcTrans2feetLength * right_up_ratio;
                    float rectangleHeight = PcTrans2feetLength * down_up_ratio;
                    float rectangleLength = PcTrans2feetLength * left_up_ratio;

                    PcTrans2feet = PcTrans2feet.normalized;
                    UnityEngine.Vector3 rectangleWidthShift = UnityEngine.Vector3.Cross(-lineShiftA2B, PcTrans2feet);

                    // Four corners around the foot in the plane across the axis: C above at L, one
                    // side at L*right_up_ratio, below at L*down_up_ratio, the other side at
                    // L*left_up_ratio; with L 2 and a ratio of 0.5 that corner is 1 unit from the
                    // foot.
                    UnityEngine.Vector3 Pvertex1 = Pc;
                    UnityEngine.Vector3 Pvertex2 = PcOnLineAB + rectangleWidth * rectangleWidthShift;
                    UnityEngine.Vector3 Pvertex3 = PcOnLineAB + rectangleHeight * -PcTrans2feet;
                    UnityEngine.Vector3 Pvertex4 = PcOnLineAB + rectangleLength * -rectangleWidthShift;
                    #endregion

                    #region calculatePerpendicular
                    // Each pair below gives the unit direction and length of the perpendicular
                    // from the foot to one edge of the shape: vertex1–2, vertex1–4, vertex3–4 and
                    // vertex3–2.
                    UnityEngine.Vector3 VtoPvertex1 = (Pvertex2 - Pvertex1).normalized;
                    UnityEngine.Vector3 VleftPerpendicularFoot = UnityEngine.Vector3.Dot(-PcTrans2feet, VtoPvertex1) * PcTrans2feetLength * VtoPvertex1 + Pvertex1 - PcOnLineAB;
                    float leftPerpendicularLength = VleftPerpendicularFoot.magnitude;
                    VleftPerpendicularFoot = VleftPerpendicularFoot.normalized;

                    UnityEngine.Vector3 VtoPvertex3 = (Pvertex4 - Pvertex1).normalized;
                    UnityEngine.Vector3 VrightPerpendicularFoot = UnityEngine.Vector3.Dot(-PcTrans2feet, VtoPvertex3) * PcTrans2feetLength * VtoPvertex3 + Pvertex1 - PcOnLineAB;
                    float rightPerpendicularLength = VrightPerpendicularFoot.magnitude;
                    VrightPerpendicularFoot = VrightPerpendicularFoot.normalized;

                    UnityEngine.Vector3 VtoPvertex4 = (Pvertex4 - Pvertex3).normalized;
                    UnityEngine.Vector3 VdownPerpendicularFoot = UnityEngine.Vector3.Dot(PcTrans2feet, VtoPvertex4) * rectangleHeight * VtoPvertex4 + Pvertex3 - PcOnLineAB;
                    float downPerpendicularLength = VdownPerpendicularFoot.magnitude;
                    VdownPerpendicularFoot = VdownPerpendicularFoot.normalized;

                    UnityEngine.Vector3 VtoPvertex2 = (Pvertex2 - Pvertex3).normalized;
                    UnityEngine.Vector3 VupPerpendicularFoot = UnityEngine.Vector3.Dot(PcTrans2feet, VtoPvertex2) * rectangleHeight * VtoPvertex2 + Pvertex3 - PcOnLineAB;
                    float upPerpendicularLength = VupPerpendicularFoot.magnitude;
                    VupPerpendicularFoot = VupPerpendicularFoot.normalized;
                    #endregion

                    #region projectTest
                    // Scales the A-to-camera vector so its axial part equals C's, giving where the
                    // line from A through the camera crosses the shape's plane; a camera 0.5 along
                    // the axis with C at 1.0 doubles the offset.
                    UnityEngine.Vector3 projectPd = cameraAim / dotProductProjOnAaa * dotProductResult + Pa;
                    UnityEngine.Vector3 projectPd2Pc = projectPd - PcOnLineAB;
                    // Signed distance of that crossing point from the foot toward each edge.
                    float projectPdTrans2feetLengthOnLeft = UnityEngine.Vector3.Dot(projectPd2Pc, VleftPerpendicularFoot);
                    float projectPdTrans2feetLengthOnRight = UnityEngine.Vector3.Dot(projectPd2Pc, VrightPerpendicularFoot);
                    float projectPdTrans2feetLengthOnDown = UnityEngine.Vector3.Dot(projectPd2Pc, VdownPerpendicularFoot);
                    float projectPdTrans2feetLengthOnUp = UnityEngine.Vector3.Dot(projectPd2Pc, VupPerpendicularFoot);
                    #endregion

                    #region calculateResult
                    float result = 1f;
                    float progressRange = positionTrigger - positionRange;
                    // Per edge, a distance up to edge length × positionRange scores 1, from edge
                    // length × positionTrigger on scores 0, linear between; with edge 0.5, range
                    // 0.6 and trigger 1.0, distance 0.2 gives 1, 0.4 gives 0.5, and 0.6 gives 0.
                    float tmp_result = (projectPdTrans2feetLengthOnUp - upPerpendicularLength * positionRange) / (upPerpendicularLength * progressRange);
                    tmp_result = 1f - UnityEngine.Mathf.Clamp01(tmp_result);
                    // The lowest of the four edge scores becomes the position score.
                    result = UnityEngine.Mathf.Min(result, tmp_result);
                    tmp_result = (projectPdTrans2feetLengthOnLeft - leftPerpendicularLength * positionRange) / (leftPerpendicularLength * progressRange);
                    tmp_result = 1f - UnityEngine.Mathf.Clamp01(tmp_result);
                    result = UnityEngine.Mathf.Min(result, tmp_result);
                    tmp_result = (projectPdTrans2feetLengthOnRight - rightPerpendicularLength * positionRange) / (rightPerpendicularLength * progressRange);
                    tmp_result = 1f - UnityEngine.Mathf.Clamp01(tmp_result);
                    result = UnityEngine.Mathf.Min(result, tmp_result);
                    tmp_result = (projectPdTrans2feetLengthOnDown - downPerpendicularLength * positionRange) / (downPerpendicularLength * progressRange);
                    tmp_result = 1f - UnityEngine.Mathf.Clamp01(tmp_result);
                    result = UnityEngine.Mathf.Min(result, tmp_result);

                    // Position and facing scores multiply, so 0.5 and 0.8 give 0.4.
                    keyPointProgress = result * rotationProgress;
                    #endregion
                }
                break;
            case KeyPointState.KEYPOINT_RUNNING:
                keyPointProgress = -1f; break;
            case KeyPointState.KEYPOINT_FINISH:
                keyPointProgress = -1f; break;
        }
    }
}
