/*
 * Each time it is enabled, chooses which objects to activate. On iOS and Android with a zero
 * stored acceleration it activates EnableOnCalibrationLost; on any other platform, or once a value
 * is stored, it activates EnableOnCalibrationAlreadySet. In both cases it then deactivates itself,
 * so it acts as a one-shot switch.
 */
using UnityEngine;

public class CheckCalibration : MonoBehaviour
{
    public GameObject[] EnableOnCalibrationLost;
    public GameObject[] EnableOnCalibrationAlreadySet;
    void OnEnable()
    {
        // A zero squared magnitude means no reference acceleration has been stored yet.
        if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) && GameStateManager.Instance.Acceleration.sqrMagnitude == 0)
        {
            foreach (GameObject g in EnableOnCalibrationLost)
            {
                g.SetActive(true);
            }
            gameObject.SetActive(false);
        }
        else
        {
            foreach (GameObject g in EnableOnCalibrationAlreadySet)
            {
                g.SetActive(true);
            }
            gameObject.SetActive(false);
        }
    }

}
