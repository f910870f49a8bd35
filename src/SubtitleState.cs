/*
 * Eases this object's rotation toward the camera position held by GameManager, scaling the turn
 * speed with an animation curve. Update is empty, so turning happens only when UpdateState is
 * called.
 */
using UnityEngine;

public class SubtitleState : MonoBehaviour
{
    public float rotationTimer;
    public Vector3 preCamPos;
    public bool isMoving;
    public AnimationCurve animCurve;
    void Awake()
    {
        rotationTimer = 0f;
        preCamPos = GameManager.instance.camPosition;
        isMoving = false;
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void ClearState()
    {
        Debug.Log("clear substitle");
        Destroy(gameObject);
    }

    public void UpdateState()
    {
        if (isMoving && GameManager.instance.camPosition == preCamPos)
        {
            isMoving = false;
        }
        if (!isMoving && GameManager.instance.camPosition != preCamPos)
        {
            isMoving = true;
            // Each time the camera starts moving again, the curve restarts from 0.
            rotationTimer = Time.time;
        }
        UpdateRotation();
    }
    public void UpdateRotation()
    {
        // This frame's position becomes the reference for the next movement check.
        preCamPos = GameManager.instance.camPosition;
        float t = animCurve.Evaluate(Time.time - rotationTimer);
        Vector3 playerDirection = Vector3.Normalize(preCamPos - transform.position);
        Quaternion targetRotation = Quaternion.LookRotation(playerDirection);
        // The slerp fraction is the frame time scaled by the curve value.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * t);
    }
}
