/*
 * Moves a tracked excavator body from device tilt and animates its tracks. On each physics step,
 * FixedUpdate reads the accelerometer on Android and iPhone into X (turn) and Y (drive), each in
 * the range -1 to 1 with dead zones. It then integrates Velocity and AngularVelocity from them and
 * clamps both. TranslateToTracksMovement maps X and Y to target track values and to the pivot the
 * body turns around, easing the track values with SetValue. The levers, tread textures, wheels and
 * engine sound follow those track values, and Move rotates and translates the transform. Paused
 * and hold states zero all inputs so the tracks ease back to rest, and MedallionDrive forces a
 * slow straight drive.
 */
using System;
using UnityEngine;

public class ExcavatorMovement : MonoBehaviour {
    public float MaxForwardTiltAngle;
    public float MaxSidewaysTiltAngle;
    public float Acceleration = 5f;
    public float Decceleration = -5f;
    public float MaxSpeed = 25f;
    public float MaxRotSpeed = 25f;
    public float Velocity;
    public float AngularVelocity;
    /// <summary>
    /// Turn and drive inputs, each from -1 to 1. They are rewritten on every FixedUpdate and read
    /// by TranslateToTracksMovement and the isMoving checks.
    /// </summary>
    private float X;
    private float Y;
    public Transform RotationPivotCenter;
    public Transform RotationPivotCenter1;
    public Transform RotationPivotLeft;
    public Transform RotationPivotLeft1;
    public Transform RotationPivotFarLeft;
    public Transform RotationPivotFarLeft1;
    public Transform RotationPivotRight;
    public Transform RotationPivotRight1;
    public Transform RotationPivotFarRight;
    public Transform RotationPivotFarRight1;
    public Transform[] LeftWheels;
    public Transform[] RightWheels;
    private float leftWheelAngle;
    private float rightWheelAngle;
    public Transform LeftLever;
    public Transform RightLever;
    private float lastAngleL;
    private float lastAngleR;
    public float MaxPedalAngle;
    public Transform LeftTracks;
    public Transform RightTracks;
    private float leftTrackTextureOffset;
    private float rightTrackTextureOffset;
    /// <summary>
    /// Axis and point used for the body's turn in Move. TranslateToTracksMovement copies them from
    /// the pivot pairs, or sets both to zero for straight driving.
    /// </summary>
    private Vector3 RotationPivot = Vector3.zero;
    private Vector3 RotationPoint = Vector3.zero;
    /// <summary>
    /// Current track values, eased toward the targets chosen in TranslateToTracksMovement. They are
    /// passed negated to the lever, tread and wheel animations.
    /// </summary>
    private float leftTrack;
    private float rightTrack;
    /// <summary>
    /// Scales both the tread texture scrolling and the wheel spin on each step.
    /// </summary>
    public float Multiplier;
    private Vector3 RotationPivotCenterAxis;
    private Vector3 RotationPivotLeftAxis;
    private Vector3 RotationPivotFarLeftAxis;
    private Vector3 RotationPivotRightAxis;
    private Vector3 RotationPivotFarRightAxis;
    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private WheelCollider[] Wheels;
    /// <summary>
    /// Starts true, so Move does nothing until FixedUpdate reaches its normal driving path and
    /// clears it.
    /// </summary>
    public bool doBrake = true;
    public bool IsMoved;
    public AudioSource audioSource;
    public float MaxPitch;
    public bool MedallionDrive;
    public int count;

    public ExcavatorMovement() : base() {
        return;
    }

    private void Start() {
        this.Wheels = this.GetComponentsInChildren<WheelCollider>();
        WheelCollider[] wheelColliders = this.Wheels;
        for (int i = 0; i < wheelColliders.Length; i++) {
            WheelCollider wheel = wheelColliders[i];
            // Each wheel collider under this object gets a brake torque of 100. Here the colliders
            // are used only for this brake torque and for the grounded check in IsOnGround.
            wheel.brakeTorque = 100f;
        }
    }

    private void UpdateRotationAxis() {
        // Each axis runs from a pivot to its partner transform and is recomputed on every normal
        // step, because the pivots move with the body. TranslateToTracksMovement reads these
        // cached axes, so this must run before it.
        this.RotationPivotCenterAxis = this.RotationPivotCenter.position - this.RotationPivotCenter1.position;
        this.RotationPivotLeftAxis = this.RotationPivotLeft.position - this.RotationPivotLeft1.position;
        this.RotationPivotFarLeftAxis = this.RotationPivotFarLeft.position - this.RotationPivotFarLeft1.position;
        this.RotationPivotRightAxis = this.RotationPivotRight.position - this.RotationPivotRight1.position;
        this.RotationPivotFarRightAxis = this.RotationPivotFarRight.position - this.RotationPivotFarRight1.position;
    }

    private void MoveWheels(float leftTrack, float rightTrack) {
        // Pitch rises with speed. Velocity 12.5 out of MaxSpeed 25 gives 0.5, and with no turning
        // the target pitch is 1.5, capped at MaxPitch and never below 1.
        float va = Mathf.Abs(this.Velocity / this.MaxSpeed);
        float rv = Mathf.Abs(this.AngularVelocity / this.MaxRotSpeed);
        float targetPitch = Mathf.Clamp(1f + va + rv, 1f, this.MaxPitch);
        // At rest, the pitch eases back toward 1 through SmoothStep with t = deltaTime × 8 instead
        // of jumping there.
        if ((float)(va + rv) == 0f) {
            targetPitch = Mathf.SmoothStep(this.audioSource.pitch, 1f, Time.deltaTime * 8f);
        }

        // Volume and pitch change only when a current profile exists. The stored volume is divided
        // by 1000, so a setting of 500 gives 0.5.
        if ((UnityEngine.Object)MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile() != (UnityEngine.Object)null) {
            this.audioSource.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options
                                          .ExcavatorVolume / 1000f;
            this.audioSource.pitch = targetPitch;
        }

        if ((float)leftTrack != 0f) {
            // Each step adds Multiplier × deltaTime × 50 × track degrees: Multiplier 2, deltaTime
            // 0.02 and track 1 give 2 degrees. At ±360 the angle snaps to 0.
            this.leftWheelAngle = (this.leftWheelAngle + ((this.Multiplier * Time.deltaTime * 50f) * leftTrack));
            if (this.leftWheelAngle >= 360f) {
                this.leftWheelAngle = 0f;
            }

            if (this.leftWheelAngle <= -360f) {
                this.leftWheelAngle = 0f;
            }

            Transform[] wheels = this.LeftWheels;
            for (int i = 0; i < wheels.Length; i++) {
                Transform wheel = wheels[i];
                // Only the local y Euler angle is replaced; x and z are read back from the current
                // rotation.
                wheel.localRotation = Quaternion.Euler(wheel.localRotation.eulerAngles.x, this.leftWheelAngle,
                    wheel.localRotation.eulerAngles.z);
            }
        }

        if ((float)rightTrack != 0f) {
            this.rightWheelAngle = (this.rightWheelAngle + ((this.Multiplier * Time.deltaTime * 50f) * rightTrack));
            if (this.rightWheelAngle >= 360f) {
                this.rightWheelAngle = 0f;
            }

            if (this.rightWheelAngle <= -360f) {
                this.rightWheelAngle = 0f;
            }

            Transform[] wheels = this.RightWheels;
            for (int i = 0; i < wheels.Length; i++) {
                Transform wheel = wheels[i];
                wheel.localRotation = Quaternion.Euler(wheel.localRotation.eulerAngles.x, this.rightWheelAngle,
                    wheel.localRotation.eulerAngles.z);
            }
        }
    }

    private void MoveTreads(float leftTrack, float rightTrack) {
        if ((float)leftTrack != 0f) {
            // Uses the same scheme as the wheels, without the factor of 50 and in texture units.
            // The offset snaps to 0 at ±1, so the pattern repeats once per texture width.
            this.leftTrackTextureOffset = (this.leftTrackTextureOffset + ((this.Multiplier * Time.deltaTime) * leftTrack));
            if (this.leftTrackTextureOffset >= 1f) {
                this.leftTrackTextureOffset = 0f;
            }

            if (this.leftTrackTextureOffset <= -1f) {
                this.leftTrackTextureOffset = 0f;
            }

            // renderer.material gives this renderer its own material instance. The colour and bump
            // textures scroll by the same offset so that they stay aligned.
            this.LeftTracks.renderer.material.SetTextureOffset("_MainTex",
                new Vector2(this.leftTrackTextureOffset, 0f));
            this.LeftTracks.renderer.material.SetTextureOffset("_BumpMap",
                new Vector2(this.leftTrackTextureOffset, 0f));
        }

        if ((float)rightTrack != 0f) {
            this.rightTrackTextureOffset = (this.rightTrackTextureOffset + ((this.Multiplier * Time.deltaTime) * rightTrack));
            if (this.rightTrackTextureOffset >= 1f) {
                this.rightTrackTextureOffset = 0f;
            }

            if (this.rightTrackTextureOffset <= -1f) {
                this.rightTrackTextureOffset = 0f;
            }

            this.RightTracks.renderer.material.SetTextureOffset("_MainTex",
                new Vector2(this.rightTrackTextureOffset, 0f));
            this.RightTracks.renderer.material.SetTextureOffset("_BumpMap",
                new Vector2(this.rightTrackTextureOffset, 0f));
        }
    }

    private void UpdateLevers(float leftTrack, float rightTrack) {
        this.LeftLever.localRotation = Quaternion.Euler(this.LeftLever.localRotation.eulerAngles.x, -this.lastAngleL,
            this.LeftLever.localRotation.eulerAngles.z);
        this.RightLever.localRotation = Quaternion.Euler(this.RightLever.localRotation.eulerAngles.x, -this.lastAngleR,
            this.RightLever.localRotation.eulerAngles.z);
        // The lever angle is the track value times MaxPedalAngle, held within ±MaxPedalAngle. For
        // example, MaxPedalAngle 20 and a track value of -0.5 give -10 degrees.
        this.lastAngleL = (this.MaxPedalAngle * leftTrack);
        this.lastAngleR = (this.MaxPedalAngle * rightTrack);
        if (this.lastAngleL > this.MaxPedalAngle) {
            this.lastAngleL = this.MaxPedalAngle;
        } else if (-this.lastAngleL > this.MaxPedalAngle) {
            this.lastAngleL = -this.MaxPedalAngle;
        }

        if (this.lastAngleR > this.MaxPedalAngle) {
            this.lastAngleR = this.MaxPedalAngle;
        } else if (-this.lastAngleR > this.MaxPedalAngle) {
            this.lastAngleR = -this.MaxPedalAngle;
        }

        this.LeftLever.localRotation = Quaternion.Euler(this.LeftLever.localRotation.eulerAngles.x, this.lastAngleL,
            this.LeftLever.localRotation.eulerAngles.z);
        this.RightLever.localRotation = Quaternion.Euler(this.RightLever.localRotation.eulerAngles.x, this.lastAngleR,
            this.RightLever.localRotation.eulerAngles.z);
    }

    private void Move() {
        // When doBrake is false, the body turns about RotationPoint by (Velocity / 2 + 4 ×
        // AngularVelocity) × deltaTime degrees and then moves along its own left axis. Velocity 10
        // and AngularVelocity 1 at deltaTime 0.02 give a 0.18-degree turn and a 0.2-unit move.
        if (this.doBrake) {
            return;
        } else {
            ((Component)this).transform.RotateAround(this.RotationPoint, this.RotationPivot,
                ((this.Velocity / 2f) + (4f * this.AngularVelocity)) * Time.deltaTime);
            ((Component)this).transform.Translate(Vector3.left * this.Velocity * Time.deltaTime);
            return;
        }
    }

    private float SetValue(float lastVal, float val) {
        // Steps lastVal toward val by 2 × deltaTime without overshooting. At deltaTime 0.02 each
        // call moves 0.04, so going from 0 to 1 takes 25 calls; an equal value is returned
        // unchanged.
        if (lastVal > val) {
            lastVal = lastVal - (2f * Time.deltaTime);
            if (lastVal < val) {
                lastVal = val;
            }
        }

        if (lastVal < val) {
            lastVal = lastVal + (2f * Time.deltaTime);
            if (lastVal >= val) {
                lastVal = val;
            }
        }

        return lastVal;
    }

    public void TranslateToTracksMovement() {
        // X picks the turn direction and Y picks the band. With X not zero, a Y of exactly 0 sets
        // the tracks opposite and turns about the centre pivot. A small Y stops one track and
        // turns about a near pivot. A Y of 0.5 or more in size slows one track to half and uses a
        // far pivot.
        if (this.X < 0f) {
            if (this.Y >= 0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 0.5f);
                this.leftTrack = this.SetValue(this.leftTrack, 1f);
                this.RotationPivot = this.RotationPivotFarLeftAxis;
                this.RotationPoint = this.RotationPivotFarLeft.position;
            } else if (this.Y > 0f && this.Y < 0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 0f);
                this.leftTrack = this.SetValue(this.leftTrack, 1f);
                this.RotationPivot = this.RotationPivotLeftAxis;
                this.RotationPoint = this.RotationPivotLeft.position;
            } else if (this.Y == 0f) {
                this.rightTrack = this.SetValue(this.rightTrack, -1f);
                this.leftTrack = this.SetValue(this.leftTrack, 1f);
                this.RotationPivot = this.RotationPivotCenterAxis;
                this.RotationPoint = this.RotationPivotCenter.position;
            } else if (this.Y < 0f && this.Y > -0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 0f);
                this.leftTrack = this.SetValue(this.leftTrack, -1f);
                this.RotationPivot = this.RotationPivotRightAxis;
                this.RotationPoint = this.RotationPivotRight.position;
            } else if (this.Y <= -0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, -0.5f);
                this.leftTrack = this.SetValue(this.leftTrack, -1f);
                this.RotationPivot = this.RotationPivotFarRightAxis;
                this.RotationPoint = this.RotationPivotFarRight.position;
            }
        } else if (this.X == 0f) {
            // With X at 0, both tracks get the same target: ±1 in every band, or 0 when Y is 0.
            // The pivot is set to zero for straight motion.
            if (this.Y >= 0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 1f);
                this.leftTrack = this.SetValue(this.leftTrack, 1f);
                this.RotationPivot = Vector3.zero;
                this.RotationPoint = Vector3.zero;
            } else if (this.Y > 0.1f && this.Y < 0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 1f);
                this.leftTrack = this.SetValue(this.leftTrack, 1f);
                this.RotationPivot = Vector3.zero;
                this.RotationPoint = Vector3.zero;
            } else if (this.Y == 0f) {
                this.rightTrack = this.SetValue(this.rightTrack, 0f);
                this.leftTrack = this.SetValue(this.leftTrack, 0f);
                this.RotationPivot = Vector3.zero;
                this.RotationPoint = Vector3.zero;
            } else if (this.Y < 0f && this.Y > -0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, -1f);
                this.leftTrack = this.SetValue(this.leftTrack, -1f);
                this.RotationPivot = Vector3.zero;
                this.RotationPoint = Vector3.zero;
            } else if (this.Y <= -0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, -1f);
                this.leftTrack = this.SetValue(this.leftTrack, -1f);
                this.RotationPivot = Vector3.zero;
                this.RotationPoint = Vector3.zero;
            }
        } else if (this.X > 0f) {
            if (this.Y >= 0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 1f);
                this.leftTrack = this.SetValue(this.leftTrack, 0.5f);
                this.RotationPivot = this.RotationPivotFarRightAxis;
                this.RotationPoint = this.RotationPivotFarRight.position;
            } else if (this.Y > 0.1f && this.Y < 0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, 1f);
                this.leftTrack = this.SetValue(this.leftTrack, 0f);
                this.RotationPivot = this.RotationPivotRightAxis;
                this.RotationPoint = this.RotationPivotRight.position;
            } else if (this.Y == 0f) {
                this.rightTrack = this.SetValue(this.rightTrack, 1f);
                this.leftTrack = this.SetValue(this.leftTrack, -1f);
                this.RotationPivot = this.RotationPivotCenterAxis;
                this.RotationPoint = this.RotationPivotCenter.position;
            } else if (this.Y < 0f && this.Y > -0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, -1f);
                this.leftTrack = this.SetValue(this.leftTrack, 0f);
                this.RotationPivot = this.RotationPivotLeftAxis;
                this.RotationPoint = this.RotationPivotLeft.position;
            } else if (this.Y <= -0.5f) {
                this.rightTrack = this.SetValue(this.rightTrack, -1f);
                this.leftTrack = this.SetValue(this.leftTrack, -0.5f);
                this.RotationPivot = this.RotationPivotFarLeftAxis;
                this.RotationPoint = this.RotationPivotFarLeft.position;
            }
        }

        return;
    }

    public bool isMovingForward() {
        // These checks compare the X and Y from the last FixedUpdate against 0.4.
        // isMovingForwardRight tests negative X and isMovingForwardLeft tests positive X.
        if (this.Y >= 0.4) {
            return true;
        }

        return false;
    }

    public bool isMovingBackward() {
        if (this.Y <= -0.4) {
            return true;
        }

        return false;
    }

    public bool isMovingForwardRight() {
        if (this.Y >= 0.4 && this.X <= -0.4) {
            return true;
        }

        return false;
    }

    public bool isMovingForwardLeft() {
        if (this.Y >= 0.4 && this.X >= 0.4) {
            return true;
        }

        return false;
    }

    public bool IsOnGround() {
        // count is left holding how many wheels were grounded on this call. One grounded wheel is
        // enough to return true, and an empty wheel list returns false.
        this.count = 0;
        WheelCollider[] wheels = this.Wheels;
        for (int i = 0; i < wheels.Length; i++) {
            WheelCollider wheel = wheels[i];
            if (wheel.isGrounded) {
                this.count++;
            }
        }

        if (this.count > 0) {
            return true;
        }

        return false;
    }

    public void FixedUpdate() {
        // While GameStateManager is disabled nothing here runs, so the speeds, tracks and body all
        // stay as they were.
        if (!MonoSingleton<GameStateManager>.Instance.enabled) {
            return;
        }

        if (MonoSingleton<GameStateManager>.Instance.IsPaused()) {
            // Zeroing the inputs sends the tracks toward 0 through TranslateToTracksMovement, and
            // the visuals follow. Move is not called, so the body itself does not move.
            this.X = 0;
            this.Y = 0;
            this.Velocity = 0;
            this.AngularVelocity = 0;
            this.TranslateToTracksMovement();
            this.UpdateLevers(-this.leftTrack, -this.rightTrack);
            this.MoveTreads(-this.leftTrack, -this.rightTrack);
            this.MoveWheels(-this.leftTrack, -this.rightTrack);
            return;
        }

        if ((bool)this.MedallionDrive) {
            // X of 0 and Y of 0.4 fall in the straight forward band, so both tracks ease to 1
            // while the body moves directly at Velocity 7. This path skips the ground check, the
            // pivot turn and doBrake.
            this.X = 0;
            this.Y = 0.4f;
            this.Velocity = 7f;
            this.TranslateToTracksMovement();
            this.UpdateLevers(-this.leftTrack, -this.rightTrack);
            this.MoveTreads(-this.leftTrack, -this.rightTrack);
            this.MoveWheels(-this.leftTrack, -this.rightTrack);
            ((Component)this).transform.Translate(Vector3.left * this.Velocity * Time.deltaTime);
            return;
        }

        if (MonoSingleton<GameStateManager>.Instance.HoldPosition()) {
            this.X = 0;
            this.Y = 0;
            this.Velocity = 0;
            this.AngularVelocity = 0;
            this.TranslateToTracksMovement();
            this.UpdateLevers(-this.leftTrack, -this.rightTrack);
            this.MoveTreads(-this.leftTrack, -this.rightTrack);
            this.MoveWheels(-this.leftTrack, -this.rightTrack);
            return;
        }

        // Must run before TranslateToTracksMovement, which copies these axes. Clearing doBrake
        // here lets Move act for the rest of this step and later ones.
        this.UpdateRotationAxis();
        this.doBrake = false;
        Debug.DrawLine(this.RotationPivotCenter.position, this.RotationPivotCenter1.position, Color.yellow);
        Debug.DrawLine(this.RotationPivotLeft.position, this.RotationPivotLeft1.position, Color.yellow);
        Debug.DrawLine(this.RotationPivotFarLeft.position, this.RotationPivotFarLeft1.position, Color.yellow);
        Debug.DrawLine(this.RotationPivotRight.position, this.RotationPivotRight1.position, Color.yellow);
        Debug.DrawLine(this.RotationPivotFarRight.position, this.RotationPivotFarRight1.position, Color.yellow);
        // When no wheel is grounded, the method returns before any integration. Velocity,
        // AngularVelocity, the tracks and the body keep their last values until a wheel touches
        // ground.
        if (!this.IsOnGround()) {
            return;
        }

        // Inputs are reset on every step, and only Android and iPhone read tilt. On other
        // platforms X and Y stay 0, so the vehicle only slows to rest.
        this.Y = 0f;
        this.X = 0f;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            Vector3 fixedAcceleration = MonoSingleton<GameStateManager>.Instance.FixAcceleration();
            this.Y = fixedAcceleration.y;
            // Tilt is scaled by 90 / MaxForwardTiltAngle, clamped to ±1, and values from -0.4 to
            // 0.4 become 0. With MaxForwardTiltAngle 45, an acceleration y of 0.3 gives 0.6 and
            // drives, while 0.15 gives 0.3 and is dropped.
            this.Y = ((90f / this.MaxForwardTiltAngle) * this.Y);
            if (this.Y >= 1f) {
                this.Y = 1f;
            } else if (-this.Y >= 1f) {
                this.Y = -1f;
            }

            if (this.Y <= 0.4f && this.Y >= -0.4f) {
                this.Y = 0f;
            }

            // X is negated before the same scaling by 90 / MaxSidewaysTiltAngle and the ±1 clamp.
            // Its dead zone is narrower, strictly between -0.3 and 0.3.
            this.X = -fixedAcceleration.x;
            this.X = ((90f / this.MaxSidewaysTiltAngle) * this.X);
            if (this.X >= 1f) {
                this.X = 1f;
            } else if (-this.X >= 1f) {
                this.X = -1f;
            }

            if (this.X < 0.3f && this.X > -0.3f) {
                this.X = 0f;
            }
        }

        // Velocity grows at Acceleration per second in the tilt direction. With no drive input, it
        // moves toward 0 at the rate of Decceleration, which must be negative for that, as the
        // default of -5 is.
        if (this.Y > 0f) {
            this.Velocity = (this.Velocity + (this.Acceleration * Time.deltaTime));
        } else if (this.Y < 0f) {
            this.Velocity = (this.Velocity - (this.Acceleration * Time.deltaTime));
        } else if (this.Y == 0f) {
            if (this.Velocity > 0f) {
                this.Velocity = (this.Velocity + (this.Decceleration * Time.deltaTime));
            } else if (this.Velocity < 0f) {
                this.Velocity = (this.Velocity - (this.Decceleration * Time.deltaTime));
            }
        }

        if (this.X > 0f) {
            // Turning uses twice the linear rates: a positive X raises AngularVelocity and a
            // negative X lowers it.
            this.AngularVelocity = (this.AngularVelocity + ((this.Acceleration * 2f) * Time.deltaTime));
        }

        if (this.X < 0f) {
            this.AngularVelocity = (this.AngularVelocity - ((this.Acceleration * 2f) * Time.deltaTime));
        } else if (this.X == 0f) {
            if (this.AngularVelocity > 0f) {
                this.AngularVelocity = (this.AngularVelocity + ((this.Decceleration * 2f) * Time.deltaTime));
            } else if (this.AngularVelocity < 0f) {
                this.AngularVelocity = (this.AngularVelocity - ((this.Decceleration * 2f) * Time.deltaTime));
            }
        }

        if (this.AngularVelocity >= this.MaxRotSpeed) {
            this.AngularVelocity = this.MaxRotSpeed;
        } else if (this.AngularVelocity <= -this.MaxRotSpeed) {
            this.AngularVelocity = -this.MaxRotSpeed;
        }

        if (this.Velocity >= this.MaxSpeed) {
            this.Velocity = this.MaxSpeed;
        } else if (this.Velocity <= -this.MaxSpeed) {
            this.Velocity = -this.MaxSpeed;
        }

        // Values within 0.015 of zero snap to 0, so the decay steps do not leave a tiny residue.
        if (Mathf.Abs(this.Velocity) < 0.015f) {
            this.Velocity = 0f;
        }

        if (Mathf.Abs(this.AngularVelocity) < 0.015f) {
            this.AngularVelocity = 0f;
        }

        // doBrake was cleared above, so this block runs on every grounded step. The tracks are
        // animated before Move, and IsMoved stays true while either eased track value is still on
        // its way back to 0.
        if (!this.doBrake) {
            this.TranslateToTracksMovement();
            this.UpdateLevers(-this.leftTrack, -this.rightTrack);
            this.MoveTreads(-this.leftTrack, -this.rightTrack);
            this.MoveWheels(-this.leftTrack, -this.rightTrack);
            this.Move();
            if (this.leftTrack != 0f || this.rightTrack != 0f) {
                this.IsMoved = true;
            } else {
                this.IsMoved = false;
            }
        }

        return;
    }
}
