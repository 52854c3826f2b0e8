/*
 * Follows a player transform from behind, easing the camera's yaw and height each frame. It also
 * pinch-zooms by changing the field of view. Update places the camera first, then passes touch
 * input to HandleTouch unless GameplayManager reports that the joystick is being dragged.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
	public Transform player;
	public float rotationDamping;
	public bool isColide;
	private static readonly float ZoomSpeedTouch = 0.1f;
	private static readonly float ZoomSpeedMouse = 0.5f;
	private static readonly float[] BoundsX = new float[]{-10f,5f};
	private static readonly float[] BoundsZ = new float[]{-18f,-4f};
	private static readonly float[] ZoomBounds = new float[]{10f,85f};
	public Camera cam;
	private bool wasZoomingLastFrame; // Touch mode only
	private Vector2[] lastZoomPositions; // Touch mode only
	public float distance = 5.0f;
	public float height = 5.0f;
	public float heightDamping = 3.0f;

	void Update ()
	{
		if (player != null) {
			if (!player) {
				return;
			}
			float targetRotationAngle = player.eulerAngles.y;
			float targetHeight = player.position.y + height;
			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;
			// Damping times deltaTime sets the fraction moved toward the target each frame, so
			// larger damping settles faster.
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, targetRotationAngle, rotationDamping * Time.deltaTime);
			currentHeight = Mathf.Lerp (currentHeight, targetHeight, heightDamping * Time.deltaTime);
			Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			transform.position = player.position;
			// Puts the camera distance units behind the player along the eased yaw, then replaces
			// only its height.
			transform.position -= currentRotation * Vector3.forward * distance;
			transform.position = new Vector3 (transform.position.x, currentHeight, transform.position.z);
			transform.LookAt (player);
			if (!SingletonMonoBehaviour<GameplayManager>.Instance.GetIsJoystickOnDrag ()) {
				HandleTouch ();
			}
		}
	}

	void HandleTouch()
	{
		var touchCount = Input.touchCount;
		switch(touchCount)
		{
		case 2: 
			var touch = new[] { Input.GetTouch(0).position, Input.GetTouch(1).position };

			// The first frame with two touches only records their positions; zooming starts on the
			// next frame, when there is a previous distance to compare.
			if (!wasZoomingLastFrame)
			{
				lastZoomPositions = touch;
				wasZoomingLastFrame = true;
			}
			else
			{
				// Zoom based on the distance between the new positions compared to the 
				// distance between the previous positions.
				var newDistance = Vector2.Distance(touch[0], touch[1]);
				var oldDistance = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
				var offset = newDistance - oldDistance;

				ZoomCamera(offset, ZoomSpeedTouch);

				lastZoomPositions = touch;
			}
			break;
		default:
			// Any other touch count ends the pinch, so the next pinch starts fresh.
			wasZoomingLastFrame = false;
			break;
		}

	}

	void ZoomCamera(float offset, float speed)
	{
		if (offset == 0)
		{
			return;
		}

		// Spreading the fingers lowers the field of view. For example, 60 with an offset of 20 at
		// speed 0.1 becomes 58, always kept within 10 to 85.
		cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - (offset * speed), ZoomBounds[0], ZoomBounds[1]);
	}
}
