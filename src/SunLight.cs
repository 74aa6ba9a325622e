/*
 * Turns the object's x rotation to match the hour, from -90° at 0h to 90° at 12h and 270° at 24h.
 * With isRealTime set, the local clock is used: 6:30 gives 6.5, which lerps to 7.5°.
 */
using UnityEngine;

public class SunLight : MonoBehaviour
{
    [SerializeField]
    private bool isRealTime;
    [SerializeField]
    private float hour = 10f;

    void Start()
    {
        if (isRealTime)
        {
            hour = System.DateTime.Now.Hour + (System.DateTime.Now.Minute / 60f);
        }
        SetSunLight();
    }

    private void SetSunLight()
    {
        float degree = 0f;
        if (hour < 12f)
        {
            degree = Mathf.LerpAngle(-90f, 90f, hour / 12f);
        }
        else
        {
            degree = Mathf.LerpAngle(90f, 270f, (hour - 12f) / 12f);
        }

        // Only x changes. The y and z angles are kept.
        var angle = transform.rotation.eulerAngles;
        angle.x = degree;
        transform.rotation = Quaternion.Euler(angle);
    }
}
