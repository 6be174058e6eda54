/*
 * Drives a kart toward a target object in response to a held press. Each frame Update tracks the
 * press and ramps speed up or down within limits. It then snaps the kart's height to the floor
 * under its bumpers, turns it toward the target and moves it, unless short forward raycasts hit a
 * boundary or ramp side; then a HOTween path bounces it backward and it stays inactive until the
 * tween ends. AppData events switch it on and off, Destroy tears it down, and the isDestroyed flag
 * stops Update and the enable handler afterwards.
 */
using UnityEngine;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Utils;
using Holoville.HOTween;

public class KartController : MonoBehaviour 
{
	[SerializeField]
	private GameObject sceneRoot;

	[SerializeField]
	private GameObject posCube;

	[SerializeField]
	private GameObject kartMeshObject;

	[SerializeField]
	private Transform rightBumperReference;

	[SerializeField]
	private Transform leftBumperReference;

	[SerializeField]
	private LayerMask boundaryCollisionLayer;

	[SerializeField]
	private LayerMask rampSideCollisionLayer;

	[SerializeField]
	private LayerMask gameInputMaskLayer;

	[SerializeField]
	private LayerMask uiDisplayMask;

	[SerializeField]
	private LayerMask uiInputMask;

	[SerializeField]
	private float kartAcceleration = 1f;

	[SerializeField]
	private float kartDecceleration = 1.2f;

	[SerializeField]
	private float maxKartSpeed = 4.5f;

	[SerializeField]
	private float minKartSpeed = 0f;

	[SerializeField]
	private float maxDist = 0.3f;

	[SerializeField]
	private AudioClip wallCollision;

	[SerializeField]
	private AudioClip kartIdle;

	[SerializeField]
	private AudioClip kartDrive;

	/// <summary>
	/// Cached in Awake from sceneRoot; floor hits and the look target are converted through it so
	/// height and steering are worked in the scene root's space.
	/// </summary>
	private Transform rootTransform;

	/// <summary>
	/// True between a press and a release that got past the UI check in Update; it is what makes
	/// the kart accelerate.
	/// </summary>
	private bool mouseDown = false;

	Ray rightForwardRay;
	Ray leftForwardRay;
	Ray midBackRay;

	/// <summary>
	/// Update moves the kart only while this is true; the kart-enable event and the end of a bump
	/// tween set it, and a collision or the kart-disable event clears it.
	/// </summary>
	private bool isActive = false;

	private float currentKartSpeed;

	private bool isDestroyed;

	public void Awake()
	{
		isDestroyed = false;

		rootTransform = sceneRoot.transform;

		mouseDown = false;
		isActive = false;

		// The kart starts inactive, so Unity does not call Update until the object is activated;
		// the rest of Awake still runs and makes the subscriptions below.
		gameObject.SetActive(false);

		MusicLibrary.instance.PlayLoopedSFX(kartIdle);

		// Each of these five subscriptions is removed again in Destroy.
		AppData.OnGameEnabled += HandleOnGameEnabled;
		AppData.OnGameDisabled += HandleOnGameDisabled;
		AppData.OnKartEnable += HandleOnKartEnabled;
		AppData.OnKartDisable += HandleOnKartDisabled;
		AppData.OnDestroyActiveGame += HandleOnDestroyActiveGame;
	}

	private void HandleOnDestroyActiveGame()
	{
		Destroy();
	}

	void HandleOnGameEnabled()
	{
	}

	void HandleOnGameDisabled()
	{
		MusicLibrary.instance.StopCurrentLoopedSFX();
	}

	public void Update()
	{
		if(isDestroyed) return;
		
		// The loop sound is picked before any input check, so it follows the speed even while the
		// kart is inactive.
		if(currentKartSpeed == 0)
		{
			MusicLibrary.instance.PlayLoopedSFX(kartIdle);
		}
		else
		{
			MusicLibrary.instance.PlayLoopedSFX(kartDrive);
		}

		// Frames with more than one touch are skipped whole, so the press state neither starts nor
		// ends during them.
		if(Input.touchCount > 1) return;

		Ray inputRay = CameraUtil.GetTwoDCamera().ScreenPointToRay(Input.mousePosition);

		//ignore if input is on ui, but still see a release there
		if(Physics.Raycast(inputRay, 10000f, uiDisplayMask|uiInputMask) && !Input.GetMouseButtonUp(0)) return;

		if(Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
		}

		if(Input.GetMouseButtonUp(0))
		{
			mouseDown = false;
		}

		// The press state above is still tracked while inactive, but enabling or disabling the
		// kart resets it.
		if(!isActive) return;
		
		// Within maxDist (0.3 by default) the kart counts as arrived and stops dead rather than
		// decelerating.
		float distFromTarget = Vector3.Distance(posCube.transform.position, this.transform.position);

		if(distFromTarget < maxDist)
		{
			currentKartSpeed = 0;
			return;
		}

		//ACCELERATION
		if(mouseDown)
		{
			// With the defaults, holding for 4.5 s takes speed from 0 to the 4.5 cap, and
			// releasing brings it back to 0 in 4.5 / 1.2 = 3.75 s.
			currentKartSpeed += kartAcceleration * Time.deltaTime;
		}
		else
		{
			currentKartSpeed -= kartDecceleration * Time.deltaTime;
		}

		//CLAMP
		currentKartSpeed = (currentKartSpeed < minKartSpeed)?minKartSpeed:(currentKartSpeed > maxKartSpeed)?maxKartSpeed:currentKartSpeed;

		//SHOULD CHECK FOR COLLISION OR MOVEMENT
		if(currentKartSpeed == 0) return;

		//RAYCASTS
		rightForwardRay = new Ray(rightBumperReference.position, rightBumperReference.forward);
		leftForwardRay = new Ray(leftBumperReference.position, leftBumperReference.forward);
		midBackRay = new Ray(this.transform.position, this.transform.forward * -1f);

		Ray rightDownRay = new Ray(rightBumperReference.position, -rightBumperReference.up);
		Ray leftDownRay = new Ray(leftBumperReference.position, -leftBumperReference.up);

		RaycastHit floorHit;

		// The left ray is cast only if the right one misses, so the right bumper's floor wins; the
		// hit point is taken into root space so only the kart's local y changes.
		if(Physics.Raycast(rightDownRay, out floorHit, 10f, gameInputMaskLayer) ||
		   Physics.Raycast(leftDownRay, out floorHit, 10f, gameInputMaskLayer))
		{
			Vector3 adjustedPos = this.transform.localPosition;
			adjustedPos.y = rootTransform.InverseTransformPoint(floorHit.point).y;

			this.transform.localPosition = adjustedPos;
		}

		// The look target copies the kart's own local y, so the kart turns only about the root's
		// vertical axis toward the cube.
		this.transform.LookAt(rootTransform.TransformPoint(new Vector3(posCube.transform.localPosition.x, this.transform.localPosition.y, posCube.transform.localPosition.z)));
		
		//CHECKING FOR COLLISIONS
		float boundaryCollisionDist = 1f;
		float rampSideCollisionDist = 0.8f;

		// Either bumper hitting a boundary within 1 unit or a ramp side within 0.8 units stops
		// forward movement and starts the bump-back.
		if(!Physics.Raycast(rightForwardRay, out floorHit, boundaryCollisionDist, boundaryCollisionLayer) && 
		   !Physics.Raycast(leftForwardRay, out floorHit, boundaryCollisionDist, boundaryCollisionLayer)&&
		   !Physics.Raycast(rightForwardRay, out floorHit, rampSideCollisionDist, rampSideCollisionLayer) && 
		   !Physics.Raycast(leftForwardRay, out floorHit, rampSideCollisionDist, rampSideCollisionLayer))
		{
			// MoveTowards does not overshoot, so each frame covers at most speed times deltaTime
			// toward the cube at the kart's current height.
			this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, 
			                                                   new Vector3(posCube.transform.localPosition.x, this.transform.localPosition.y, posCube.transform.localPosition.z), 
			                                                   currentKartSpeed * Time.deltaTime);
		}
		else
		{
			//NO MORE MOVING AND KART BUMP BACK
			isActive = false;

			//DETERMINE POWER BASED ON CURRENT KART SPEED
			float power = currentKartSpeed / maxKartSpeed * 0.5f;

			// At the default full speed of 4.5, power is 0.5: the path rises 0.5 while going 0.25
			// back, then ends 0.5 back, over 0.2 s. At speed 0.9, power is 0.1 and no collision
			// sound plays, as the check is strictly greater.
			Vector3 startPos = this.transform.position;
			Vector3 pos1 = this.transform.position + (-this.transform.forward * 0.5f * power);
			Vector3 pos2 = this.transform.position + (-this.transform.forward * 1f * power);

			Vector3[] path = new Vector3[]{ startPos, pos1, pos2};
			path[1].y = path[1].y + (1f * power);

			// Speed is zeroed but mouseDown is kept, so a press still held when the tween ends
			// starts accelerating again from zero.
			currentKartSpeed = 0;

			float bounceDuration = 0.4f * power;
			
			//SOUND FX
			if(power > 0.1f)
			{
				MusicLibrary.instance.PlaySFX(wallCollision);
			}

			HOTween.To(this.transform, bounceDuration,
			             new Holoville.HOTween.TweenParms()
			             .Prop("position", new Holoville.HOTween.Plugins.PlugVector3Path(path, Holoville.HOTween.PathType.Curved))
			             .Ease(Holoville.HOTween.EaseType.EaseOutBounce)
			             .OnComplete(() => {

				// Until this runs, Update returns at the isActive check, so the kart cannot drive
				// mid-bounce.
				isActive = true;

			}));
		}
	}

	void HandleOnKartEnabled()
	{
		// Without this guard a late enable would restart the idle loop that Destroy stopped.
		if(isDestroyed) return;

		MusicLibrary.instance.PlayLoopedSFX(kartIdle);

		isActive = true;
		mouseDown = false;
		currentKartSpeed = 0f;
	}

	void HandleOnKartDisabled()
	{
		isActive = false;
		mouseDown = false;
		currentKartSpeed = 0f;
	}

	public void Destroy()
	{
		// Set first so Update and the kart-enable handler stop at their guards; HOTween.Kill then
		// stops any bump tween still running on this transform.
		isDestroyed = true;

		HOTween.Kill(this.transform);

		MusicLibrary.instance.StopCurrentLoopedSFX();

		AppData.OnGameEnabled -= HandleOnGameEnabled;
		AppData.OnGameDisabled -= HandleOnGameDisabled;
		AppData.OnKartEnable -= HandleOnKartEnabled;
		AppData.OnKartDisable -= HandleOnKartDisabled;
		AppData.OnDestroyActiveGame -= HandleOnDestroyActiveGame;

		sceneRoot = null;

		posCube = null;

		kartMeshObject = null;

		rightBumperReference = null;
		leftBumperReference = null;

		wallCollision = null;
		kartIdle = null;
		kartDrive = null;

		// This is Unity's Object.Destroy with an argument, not this method; the object is removed
		// at the end of the frame.
		Destroy(this.gameObject);
	}
}
