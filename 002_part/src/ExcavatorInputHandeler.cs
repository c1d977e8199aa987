/*
 * Turns on-screen joystick touches into excavator joint commands. Each stick callback flips the
 * touch's y and hands the touch to its pad. MoveJoyStick then reads both pads' direction and
 * extent and writes them into the driver found in OnEnable, choosing the joint mapping from the
 * profile's control type. With advanced controls, both axes of a pad drive two joints at once;
 * otherwise a pad moves only the joint of its dominant axis, and a diagonal shows red.
 * UnHandleJoySticks stops all joints and releases both pads.
 */
using UnityEngine;

public class ExcavatorInputHandeler : JoyStickManager {
    public JoyPadHandler left;
    public JoyPadHandler right;
    private ExcavatorDriver driver;
    private bool lockedOnCamera;
    private bool leftHandled;
    private bool rightHandled;
    private bool lockedOnJoyStick;
    private string _gUIText;
    public float Speed;
    public bool IsMoved;

    public ExcavatorInputHandeler() : base() {
        return;
    }

    public void OnEnable() {
        this.left.ExtentRect = this.LeftJoyStickRect;
        this.right.ExtentRect = this.RightJoyStickRect;
        // The driver is looked up through GameStateManager's Excavator each time this component is
        // enabled. MoveJoyStick uses it directly, so OnEnable must have run before stick input
        // arrives.
        this.driver =
            (ExcavatorDriver)((ExcavatorDriver)MonoSingleton<GameStateManager>.Instance.Excavator.GetComponent(typeof(
                ExcavatorDriver)));
    }

    public void OnDisable() {
        if (MonoSingleton<GameStateManager>.Quitting) {
            return;
        }
    }

    public override void OnLeftJoyStick(Vector3 position) {
        // Flips y so it counts from the top of the screen: on a screen 800 pixels high, a y of 100
        // becomes 700.
        position.y = Screen.height - position.y;
        this.left.curPos = position;
        // IsMoved is shared by both sticks, so it holds the result of whichever pad was handled
        // last.
        this.IsMoved = this.left.HandleInput();
        this.MoveJoyStick(this.IsMoved);
    }

    public override void OnRightJoyStick(Vector3 position) {
        position.y = Screen.height - position.y;
        this.right.curPos = position;
        this.IsMoved = this.right.HandleInput();
        this.MoveJoyStick(this.IsMoved);
    }

    public override void UnHandleJoySticks(bool instant = false) {
        if ((Object)this.driver == (Object)null) {
            return;
        }

        // InverseRotate(0) makes no reversed step: it only sets each joint's direction to 0 and
        // sends one Rotate(0).
        this.driver.Cab.InverseRotate(0);
        this.driver.Boom.InverseRotate(0);
        this.driver.Stick.InverseRotate(0);
        this.driver.Bucket.InverseRotate(0);
        if (instant) {
            this.left.UnHandleInputInstant();
            this.right.UnHandleInputInstant();
        } else {
            this.left.UnHandleInput();
            this.right.UnHandleInput();
        }
    }

    private void MoveJoyStick(bool test) {
        // A locked joystick leaves every joint's direction and speed as they were.
        if (MonoSingleton<GameStateManager>.Instance.isJoyStickLocked) {
            return;
        }

        if (test) {
            // Advanced mode writes all four joint directions on every call, so each axis always
            // drives its joint, diagonals included.
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.advancedControls) {
                this.right.showRed = false;
                this.left.showRed = false;
                switch (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type) {
                    case
                        OptionsData.ControlType.SAE: {
                        // In the SAE layout, SetRightExtent scales Stick and Bucket, the same two
                        // joints this pad steers here. The default case keeps that pairing, with
                        // Boom in place of Stick.
                        this.driver.SetRightExtent(this.right.GetExtent());
                        this.driver.Bucket.direction = Utils.Sign(this.right.m_Direction.x);
                        this.driver.Stick.direction = -Utils.Sign(this.right.m_Direction.y);
                        this.driver.SetLeftExtent(this.left.GetExtent());
                        this.driver.Cab.direction = -Utils.Sign(this.left.m_Direction.x);
                        this.driver.Boom.direction = Utils.Sign(this.left.m_Direction.y);
                        return;
                    }
                    default: {
                        this.driver.SetRightExtent(this.right.GetExtent());
                        this.driver.Bucket.direction = Utils.Sign(this.right.m_Direction.x);
                        this.driver.Boom.direction = Utils.Sign(this.right.m_Direction.y);
                        this.driver.SetLeftExtent(this.left.GetExtent());
                        this.driver.Cab.direction = -Utils.Sign(this.left.m_Direction.x);
                        this.driver.Stick.direction = -Utils.Sign(this.left.m_Direction.y);
                        return;
                    }
                }
            } else {
                // Simple mode: an axis counts only when its magnitude is above 0.3 and the other
                // axis is below 0.3. For example, (0.8, 0.1) moves only the x joint, (0.5, 0.5) is
                // a diagonal that shows red, and (0.2, 0.2) or an axis of exactly 0.3 sets
                // nothing.
                float absX = Mathf.Abs(this.right.m_Direction.x);
                float absY = Mathf.Abs(this.right.m_Direction.y);
                float absLeftX = Mathf.Abs(this.left.m_Direction.x);
                float absLeftY = Mathf.Abs(this.left.m_Direction.y);
                bool rightX = absX > 0.3f && absY < 0.3f;
                bool rightY = absY > 0.3f && absX < 0.3f;
                bool leftX = absLeftX > 0.3f && absLeftY < 0.3f;
                bool leftY = absLeftY > 0.3f && absLeftX < 0.3f;
                bool rightXY = absX > 0.3f && absY > 0.3f;
                bool leftXY = absLeftX > 0.3f && absLeftY > 0.3f;
                switch (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type) {
                    case
                        OptionsData.ControlType.SAE: {
                        if (rightXY) {
                            this.right.showRed = true;
                        } else {
                            this.right.showRed = false;
                            this.driver.SetRightExtent(this.right.GetExtent());
                            // An axis that is not dominant leaves its joint's direction untouched,
                            // so a joint keeps whatever direction was last written to it.
                            if (rightX) {
                                this.driver.Bucket.direction = Utils.Sign(this.right.m_Direction.x);
                            }

                            if (rightY) {
                                this.driver.Stick.direction = -Utils.Sign(this.right.m_Direction.y);
                            }
                        }

                        if (leftXY) {
                            this.left.showRed = true;
                        } else {
                            this.left.showRed = false;
                            this.driver.SetLeftExtent(this.left.GetExtent());
                            if (leftX) {
                                this.driver.Cab.direction = -Utils.Sign(this.left.m_Direction.x);
                            }

                            if (leftY) {
                                this.driver.Boom.direction = Utils.Sign(this.left.m_Direction.y);
                            }
                        }

                        return;
                    }
                    default: {
                        // In this layout the extent is applied even on a diagonal, whereas in
                        // SAE it is applied only when the input is not diagonal.
                        this.driver.SetRightExtent(this.right.GetExtent());
                        if (rightXY) {
                            this.right.showRed = true;
                        } else {
                            this.right.showRed = false;
                            if (rightX) {
                                this.driver.Bucket.direction = Utils.Sign(this.right.m_Direction.x);
                            }

                            if (rightY) {
                                this.driver.Boom.direction = Utils.Sign(this.right.m_Direction.y);
                            }
                        }

                        this.driver.SetLeftExtent(this.left.GetExtent());
                        if (leftXY) {
                            this.left.showRed = true;
                        } else {
                            this.left.showRed = false;
                            if (leftX) {
                                this.driver.Cab.direction = -Utils.Sign(this.left.m_Direction.x);
                            }

                            if (leftY) {
                                this.driver.Stick.direction = -Utils.Sign(this.left.m_Direction.y);
                            }
                        }

                        return;
                    }
                }
            }
        } else {
            return;
        }
    }
}
