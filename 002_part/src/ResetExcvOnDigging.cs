/*
 * Moves the bucket, boom and stick toward a start pose for dig practice. OnEnable gets each part's
 * rotation host, sets the boom's limits to -30 and 63, sets speeds and starts a coroutine. On
 * every physics step the coroutine calls Rotate(1) on each part still at or above its threshold
 * and Rotate(0) on the others.
 */
using UnityEngine;
using System.Collections;

//this script moves the excavator so the user can practice digging movements
//this is gonnea move the boom down and stick in with slow speed
//then the user takes over
public class ResetExcvOnDigging : MonoBehaviour
{
    RotateObjects Bucket;
    RotateObjects Boom;
    RotateObjects Stick;


    ConfigurableJoint BucketCj;
    ConfigurableJoint BoomCj;
    ConfigurableJoint StickCj;

    Quaternion EulerRotation;

    public ResetExcvOnDigging()
    { 
    }
    IEnumerator MoveExcavatorForDigging()
    {
        while (true)
        {
            // Reset each pass, so the loop exits only when all three parts are below their
            // thresholds in the same pass, for example bucket -64, boom -21 and stick -26.
            int count = 0;

            if (Bucket.curAngle >= -63f)
                Bucket.Rotate(1);

            else
            {
                Bucket.Rotate(0);
                count++;
            }
            if (Boom.curAngle >= -20f)
                Boom.Rotate(1);
            else
            {
                Boom.Rotate(0);
                count++;
            }
            if (Stick.curAngle >= -25f)
                Stick.Rotate(1);

            else
            {
                Stick.Rotate(0);
                count++;
            }

            yield return new WaitForFixedUpdate();
            if (count == 3) break;
        
        }
        // ToggleCam(false) is called only while InnerActive is false.
        if(!GameStateManager.Instance.switchCamera.InnerActive)
        GameStateManager.Instance.switchCamera.ToggleCam(false);
    }
    void OnEnable()
    {
        Bucket = GameStateManager.Instance.driver.Bucket.rotateObjHost;
        Boom = GameStateManager.Instance.driver.Boom.rotateObjHost;
        Stick = GameStateManager.Instance.driver.Stick.rotateObjHost;

        Boom.minLimit = -30f;
        Boom.maxLimit = 63f;
        Boom.Speed = 20f;
        Stick.Speed = 25f;
        Bucket.Speed = 35f;
        StartCoroutine("MoveExcavatorForDigging");
    }
}
