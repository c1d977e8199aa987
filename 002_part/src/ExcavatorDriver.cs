/*
 * Drives the excavator's four joints (cab, boom, stick and bucket), each through its own host
 * object. The input handler sets each joint's direction and scales its speed by stick extent, and
 * on each physics step FixedUpdate passes every direction to the host's Rotate, unless joystick
 * controls are locked. Start caches each host's Speed so that the extent methods scale from that
 * base. While paused, InverseRotate stops each joint, first sending one reversed step if the joint
 * was still moving. The selfCollision flag tracks contact with the listed colliders.
 */
using System;
using UnityEngine;

public class ExcavatorDriver : MonoBehaviour {
    public ExcavatorDriver.DriverObjects Cab;
    public ExcavatorDriver.DriverObjects Boom;
    public ExcavatorDriver.DriverObjects Stick;
    public ExcavatorDriver.DriverObjects Bucket;
    public Collider[] collidersToCheck;
    public bool selfCollision;
    public GameObject EnableOnSelfCollision;

    public ExcavatorDriver() : base() {
        return;
    }

    private void Start() {
        // Base speeds are cached here so that SetRightExtent and SetLeftExtent scale from them
        // rather than from the host's current Speed. With a base of 10, extents of 0.5 and then
        // 0.8 give 5 and then 8, not 5 and then 4.
        this.Cab.speed = this.Cab.rotateObjHost.Speed;
        this.Boom.speed = this.Boom.rotateObjHost.Speed;
        this.Stick.speed = this.Stick.rotateObjHost.Speed;
        this.Bucket.speed = this.Bucket.rotateObjHost.Speed;
    }

    public bool isReset() {
        // True only when all four hosts report reset. The non-short-circuit & reads every host's
        // isReset, even after one of them is false.
        return this.Cab.rotateObjHost.isReset
            & this.Boom.rotateObjHost.isReset
            & this.Stick.rotateObjHost.isReset
            & this.Bucket.rotateObjHost.isReset;
    }

    public void Reset() {
        this.Cab.rotateObjHost.Reset();
        this.Boom.rotateObjHost.Reset();
        this.Stick.rotateObjHost.Reset();
        this.Bucket.rotateObjHost.Reset();
    }

    /// <summary>
    /// Scales the joints on the right stick by how far it is deflected. For example, a base speed
    /// of 10 and an extent of 0.5 give a host Speed of 5. The SAE layout puts stick
    /// and bucket on the right; the other layout puts boom and bucket there.
    /// </summary>
    public void SetRightExtent(float extent) {
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type ==
            OptionsData.ControlType.SAE) {
            this.Stick.rotateObjHost.Speed = (this.Stick.speed * extent);
            this.Bucket.rotateObjHost.Speed = (this.Bucket.speed * extent);
        } else {
            this.Boom.rotateObjHost.Speed = (this.Boom.speed * extent);
            this.Bucket.rotateObjHost.Speed = (this.Bucket.speed * extent);
        }
    }

    /// <summary>
    /// Same scaling for the left stick. SAE maps it to cab and boom; the other
    /// layout maps it to stick and cab.
    /// </summary>
    public void SetLeftExtent(float extent) {
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type ==
            OptionsData.ControlType.SAE) {
            this.Cab.rotateObjHost.Speed = (this.Cab.speed * extent);
            this.Boom.rotateObjHost.Speed = (this.Boom.speed * extent);
        } else {
            this.Stick.rotateObjHost.Speed = (this.Stick.speed * extent);
            this.Cab.rotateObjHost.Speed = (this.Cab.speed * extent);
        }
    }

    private void FixedUpdate() {
        // With controls locked, no Rotate call is made at all on this step.
        if (MonoSingleton<GameStateManager>.Instance.jobSpecificData.LockJoyStickControls) {
            return;
        }

        if (MonoSingleton<GameStateManager>.Instance.IsPaused()) {
            // Each InverseRotate(1) sends one step the opposite way and then leaves direction at
            // 0, so the Rotate calls below pass 0 while paused.
            this.Cab.InverseRotate(1);
            this.Boom.InverseRotate(1);
            this.Stick.InverseRotate(1);
            this.Bucket.InverseRotate(1);
        }
        this.Cab.Rotate();
        this.Boom.Rotate();
        this.Stick.Rotate();
        this.Bucket.Rotate();
    }

    public void DontMove() {
        // Sends three reversed steps per joint, then leaves each joint with direction 0.
        this.Cab.InverseRotate(3);
        this.Boom.InverseRotate(3);
        this.Stick.InverseRotate(3);
        this.Bucket.InverseRotate(3);
    }

    private void OnCollisionEnter(Collision col) {
        foreach (Collider colliderComponent in this.collidersToCheck) {
            // Matching is by collider name, so any collider whose name equals one in the list
            // counts. Because the flag is a single bool, the exit of any matching collider clears
            // it.
            if (colliderComponent.name == col.collider.name) {
                this.selfCollision = true;
            }
        }
    }

    private void OnCollisionStay(Collision col) {
        foreach (Collider colliderComponent in this.collidersToCheck) {
            if (colliderComponent.name == col.collider.name) {
                this.selfCollision = true;
            }
        }
    }

    private void OnCollisionExit(Collision col) {
        foreach (Collider colliderComponent in this.collidersToCheck) {
            if (colliderComponent.name == col.collider.name) {
                this.selfCollision = false;
            }
        }
    }

    /// <summary>
    /// One joint: its direction, its cached base speed and the host that performs the rotation. It
    /// is serializable so that each joint's fields appear on the component.
    /// </summary>
    [Serializable]
    public class DriverObjects {
        /// <summary>
        /// Passed unchanged to the host's Rotate on every call. The input handler writes it, and
        /// InverseRotate leaves it at 0.
        /// </summary>
        public int direction;
        public RotateObjects rotateObjHost;
        public float speed;

        public DriverObjects() : base() {
            return;
        }

        public void InverseRotate(int count = 1) {
            // Example: direction 1 and count 3 give three Rotate(-1) calls, then one Rotate(0). A
            // count of 0 skips the reversed steps and only stops the joint.
            this.direction = -this.direction;
            for (int i = 0; i < count; i++) {
                this.Rotate();
            }
            this.direction = 0;
            this.Rotate();
        }

        public void Rotate() {
            this.rotateObjHost.Rotate(this.direction);
        }
    }
}
