using UnityEngine;

/// <summary>
/// The follow camera: orbits target at distance, turned by swipes and pans, brought nearer or
/// farther by pinches, and keeps FollowCamTransform at the pose it takes. Gestures do nothing
/// unless it is enabled and tracking; while the game is paused it holds still unless a
/// cut-scene is animating.
/// </summary>
public class GestureBasedCameraHandler : GestureController {

	public Transform target;
	public Transform FollowCamTransform;
	public float distance = 10f;
	public float minDistance = 5f;
	public float maxDistance = 40f;
	// Degrees turned per pixel of swipe.
	public float swipeSpeed = 0.3f;
	public float yMinLimit = 0f;
	public float yMaxLimit = 80f;
	public bool swiped;
	public bool animating;

	float x;
	float y;
	// The last delta of a quick swipe, turned by after the release and fading out.
	Vector3 momentum;

	void Start()
	{
		Init();
		if (target != null)
			distance = Vector3.Distance(target.position, transform.position);
	}

	/// <summary>
	/// Takes the orbit angles from where the camera stands now.
	/// </summary>
	public void Init()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = ClampAngle(angles.x, yMinLimit, yMaxLimit);
		momentum = Vector3.zero;
	}

	/// <summary>
	/// The angle is first brought into -180..180, so a pitch read from eulerAngles as 350 is -10.
	/// </summary>
	public float ClampAngle(float angle, float min, float max)
	{
		if (angle > 180f)
			angle -= 360f;
		if (angle < -180f)
			angle += 360f;
		return Mathf.Clamp(angle, min, max);
	}

	public override void OnSwipe(Vector3 SwipeDelta)
	{
		if (!enabled || !enableTracking)
			return;
		swiped = true;
		momentum = Vector3.zero;
		Turn(SwipeDelta);
	}

	public override void OnQuickSwipe(Vector3 SwipeDelta)
	{
		if (enabled && enableTracking)
			momentum = SwipeDelta;
	}

	public override void OnPan(Vector3 panDelta)
	{
		if (enabled && enableTracking)
			Turn(panDelta);
	}

	public override void OnZoom(float zoomingDelta)
	{
		// Fingers spreading (a positive delta, in pixels) bring the camera nearer.
		if (enabled && enableTracking)
			distance = Mathf.Clamp(distance - zoomingDelta * zoomSpeed * 0.05f, minDistance, maxDistance);
	}

	void Turn(Vector3 delta)
	{
		x += delta.x * swipeSpeed;
		y = ClampAngle(y - delta.y * swipeSpeed, yMinLimit, yMaxLimit);
	}

	void LateUpdate()
	{
		if (!enableTracking || target == null || (GameStateManager.Instance.IsPaused() && !animating))
			return;
		Turn(momentum);
		momentum = Vector3.Lerp(momentum, Vector3.zero, Time.deltaTime * 20f);

		Quaternion rotation = Quaternion.Euler(y, x, 0f);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0f, 0f, -distance) + target.position;
		if (FollowCamTransform != null)
		{
			FollowCamTransform.position = transform.position;
			FollowCamTransform.rotation = rotation;
		}
	}
}
