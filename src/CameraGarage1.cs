/*
 * Orbits the camera around car_object at a fixed distance, turning mouse drags or single-finger
 * touches into angular velocities val_x and val_y that ease toward zero, or toward a small
 * residual spin, every frame. Update picks the input path, then either integrates those velocities
 * into pitch deltaX and yaw deltaY or, for two seconds after start_set_view_time is set, eases
 * deltaY toward the static target next_y. Pitch is clamped and yaw wrapped before the camera's
 * rotation and position are rebuilt.
 */
using System;
using UnityEngine;

public class CameraGarage1 : MonoBehaviour
{
    public float speedFactor = 0.3f;

    public float smooth_inertia = 2f;

    private Transform trans;

    public float new_deltaY = -1f;

    public float deltaY = -1f;

    public float deltaX = -1f;

    public float distance = -4f;

    private float min_angleX = 5f;

    private float max_angleX = 20f;

    /// <summary>
    /// Start picks one of these yaw angles at random; the negative value is later wrapped, so -130
    /// becomes 230.
    /// </summary>
    public static int[] camera_angles = new int[]
    {
        -130,
        -50
    };

    public Transform car_object;

    public float auto_rotate_speed;

    public float began_deltaY;

    public static float next_y;

    public static float last_y;

    public static float last_last_y;

    public static float start_set_view_time = 0f;

    public static int field_of_view = 55;

    private bool is_input = true;

    private void Start()
    {
        this.trans = base.transform;
        // All three yaw history values start equal, so the first inertia estimate (deltaY -
        // last_y) is zero.
        this.deltaY = CameraGarage1.camera_angles[new System.Random().Next(0, CameraGarage1.camera_angles.Length)];
        CameraGarage1.last_last_y = this.deltaY;
        CameraGarage1.last_y = this.deltaY;
        CameraGarage1.next_y = this.deltaY;
        Camera camera = base.GetComponent<Camera>();
        if (camera != null)
        {
            camera.fieldOfView = CameraGarage1.field_of_view;
        }
    }

    public float val_x;

    public float val_y;

    private void Update()
    {
        if (Menu.isTouch)
        {
            if (Input.touchCount == 1 && this.is_input)
            {
                this.processTouchInput();
            }
            else
            {
                this.LerpAxis();
            }
        }
        else if (Input.GetMouseButton(0) && this.is_input)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A fresh press keeps a hundredth of the leftover yaw velocity and drops pitch
                // velocity, so a new drag starts nearly from rest.
                this.val_y /= 100f;
                this.val_x = 0f;
            }
            this.val_x += Input.GetAxis("Mouse Y") * 0.015f;
            this.val_y += Input.GetAxis("Mouse X") * 0.015f;
            this.val_x = Mathf.Clamp(this.val_x, -0.1f, 0.1f);
            if (this.val_y != 0f)
            {
                // Extrapolates yaw from the last frame's change: deltaY 100, last_y 98 and
                // smooth_inertia 2 give 100 + 2*2*6.5 = 126.
                CameraGarage1.next_y = this.deltaY + (this.deltaY - CameraGarage1.last_y) * this.smooth_inertia * 6.5f;
            }
            this.LerpAxis2();
        }
        else
        {
            this.LerpAxis();
        }
        // Stored before deltaY moves this frame, so next frame's deltaY - last_y equals this
        // frame's change.
        CameraGarage1.last_y = this.deltaY;
        // Pitch drifts toward 10 degrees, within the 5..20 clamp applied below.
        this.deltaX = Mathf.Lerp(this.deltaX, 10f, Time.deltaTime);
        if (CameraGarage1.start_set_view_time != 0f && Time.time - CameraGarage1.start_set_view_time < 2f)
        {
            // A gap over 300 degrees means the target lies across the 0/360 seam, so next_y is
            // wrapped and nudged half a degree in the direction of travel.
            if (Math.Abs(this.deltaY - CameraGarage1.next_y) > 300f)
            {
                CameraGarage1.next_y = CameraGarage1.ClampAngleY(CameraGarage1.next_y, 0f, 360f) + 0.5f * Mathf.Sign(CameraGarage1.next_y - CameraGarage1.last_y);
            }
            this.deltaY = Mathf.Lerp(this.deltaY, CameraGarage1.next_y, Time.deltaTime * 3f);
            // Matches val_y's sign to the direction toward next_y, so motion continues that way
            // once the two-second window ends.
            if (Mathf.Sign(CameraGarage1.next_y - this.deltaY) != Mathf.Sign(this.val_y))
            {
                this.val_y *= Mathf.Sign(CameraGarage1.next_y - this.deltaY);
            }
        }
        else
        {
            // Velocities scale by speedFactor*2800 per second: val_y 0.01 with speedFactor 0.3
            // gives 8.4 degrees per second.
            this.deltaX -= this.val_x * this.speedFactor * 7f * Time.deltaTime * 400f;
            this.deltaY += this.val_y * this.speedFactor * 7f * Time.deltaTime * 400f;
        }
        this.deltaX = CameraGarage1.ClampAngle(this.deltaX, this.min_angleX, this.max_angleX);
        this.deltaY = CameraGarage1.ClampAngleY(this.deltaY, 0f, 360f);
        Quaternion rotation = Quaternion.Euler(this.deltaX, this.deltaY, 0f);
        // The camera sits distance units along its own forward axis from the car; a negative
        // distance places it behind, facing the car.
        Vector3 position = rotation * new Vector3(0f, 0f, this.distance) + this.car_object.position;
        this.trans.rotation = rotation;
        this.trans.position = position;
    }

    private void LerpAxis()
    {
        if (this.deltaX < 0.1f || this.deltaX > this.max_angleX - 0.1f)
        {
            this.val_x = 0f;
        }
        this.val_x = Mathf.Lerp(this.val_x, 0f, Time.deltaTime * 5f);
        // With auto_rotate_speed nonzero, yaw velocity settles at ±0.003 instead of zero;
        // Mathf.Sign(0) is 1, so from rest it spins positive.
        this.val_y = Mathf.Lerp(this.val_y, (this.auto_rotate_speed != 0f) ? (0.003f * Mathf.Sign(this.val_y)) : 0f, Time.deltaTime * 4f);
    }

    private void LerpAxis2()
    {
        this.val_x = Mathf.Lerp(this.val_x, 0f, Time.deltaTime);
        // Same easing as LerpAxis at a slower rate, used while a press or touch is held.
        this.val_y = Mathf.Lerp(this.val_y, (this.auto_rotate_speed != 0f) ? (0.003f * Mathf.Sign(this.val_y)) : 0f, Time.deltaTime * 2f);
    }

    private void processTouchInput()
    {
        Touch touch = Input.GetTouch(0);
        if (Input.touchCount != 1)
        {
            return;
        }
        this.LerpAxis2();
        // Only moving touches add velocity; a held, still finger just lets velocity decay.
        if (touch.phase != TouchPhase.Moved)
        {
            return;
        }
        Vector2 deltaPosition = touch.deltaPosition;
        // A 10-pixel horizontal swipe adds 0.03 to val_y.
        this.val_x += deltaPosition.y * 0.003f;
        this.val_y += deltaPosition.x * 0.003f;
        if (this.val_y != 0f)
        {
            CameraGarage1.next_y = this.deltaY + (this.deltaY - CameraGarage1.last_y) * this.smooth_inertia * 2.5f;
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Wraps once into 0..360, so -130 gives 230 and 370 gives 10; anything further out is then
    /// clamped.
    /// </summary>
    public static float ClampAngleY(float angle, float min, float max)
    {
        if (angle < 0f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
