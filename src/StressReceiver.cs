using UnityEngine;

/// <summary>
/// Shakes the object it sits on (the main camera) while it has trauma. InduceStress adds to the
/// trauma, kept within [0,1], and it decays back to 0 over time.
/// </summary>
public class StressReceiver : MonoBehaviour
{
    [Tooltip("Trauma lost per second")]
    public float TraumaDecay = 1f;
    [Tooltip("Largest position offset, at full trauma")]
    public float MaximumTranslationShake = 0.3f;
    [Tooltip("Largest rotation offset in degrees, at full trauma")]
    public float MaximumAngularShake = 15f;
    [Tooltip("How fast the shake swings")]
    public float Frequency = 25f;

    private float trauma = 0;
    private Vector3 positionOffset = Vector3.zero;
    private Quaternion rotationOffset = Quaternion.identity;
    private Quaternion shakenRotation = Quaternion.identity;

    public void InduceStress(float stress)
    {
        trauma = Mathf.Clamp01(trauma + stress);
    }

    void Update()
    {
        // Takes back the last offsets so the object returns to its pose. A rotation that another
        // script has set since (CameraLook does every frame) is already the pose.
        transform.localPosition -= positionOffset;
        if (transform.localRotation == shakenRotation)
            transform.localRotation = transform.localRotation * Quaternion.Inverse(rotationOffset);

        // The offsets grow with the trauma and swing with time.
        float t = Time.time * Frequency;
        positionOffset = new Vector3(Mathf.Sin(t), Mathf.Sin(t + 1), 0) * MaximumTranslationShake * trauma;
        rotationOffset = Quaternion.Euler(new Vector3(Mathf.Sin(t + 2), Mathf.Sin(t + 3), Mathf.Sin(t + 4)) * MaximumAngularShake * trauma);
        transform.localPosition += positionOffset;
        transform.localRotation = transform.localRotation * rotationOffset;
        shakenRotation = transform.localRotation;

        trauma = Mathf.Clamp01(trauma - TraumaDecay * Time.deltaTime);
    }
}
