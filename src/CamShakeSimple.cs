/*
 * Shakes this object around a position and rotation captured by DoShake. Strength starts at
 * shakeIntensity and falls by 0.005 every frame. Once it reaches zero, the rotation is set to the
 * euler angles stored in camPosition.
 */
using UnityEngine;

public class CamShakeSimple : MonoBehaviour
{
    /// <summary>
    /// While this is true, DoShake runs every frame, capturing the pose again and refilling the
    /// power, so the shake does not die out.
    /// </summary>
    public bool startShaking;
    private bool shaking;
    public float shakeIntensity;
    public Vector3 camPosition;
    private float shakeDecay;
    private float shakePower;
    private Vector3 OriginalPos;
    private Quaternion OriginalRot;
    private GameObject CM;

    private void Start()
    {
        shaking = false;
        CM = gameObject;
    }

    private void Update()
    {
        if (startShaking)
        {
            DoShake();
        }
        if (shakePower > 0)
        {
            transform.position = OriginalPos + Random.insideUnitSphere * shakePower;
            // Adds jitter of up to a tenth of the current power to each raw quaternion component.
            transform.rotation = new Quaternion(OriginalRot.x + Random.Range(-shakePower, shakePower) * .1f, OriginalRot.y + Random.Range(-shakePower, shakePower) * .1f, OriginalRot.z + Random.Range(-shakePower, shakePower) * .1f, OriginalRot.w + Random.Range(-shakePower, shakePower) * .1f);

            // Decay happens per frame, not per second: an intensity of 0.5 lasts 100 frames.
            shakePower -= shakeDecay;
        }
        else if (shaking)
        {
            // Runs once after the power runs out, because the flag is cleared here.
            shaking = false;
            CM.transform.eulerAngles = camPosition;
        }
    }

    public void DoShake()
    {
        OriginalPos = transform.position;
        OriginalRot = transform.rotation;
        shakePower = shakeIntensity;
        shakeDecay = 0.005f;
        shaking = true;
    }
}
