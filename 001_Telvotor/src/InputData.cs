/*
 * Turns Unity touch, mouse-wheel and gyroscope readings into per-frame state for the rest of the
 * game, which reaches it through Master.input. Each frame Update copies touch 0 into the Single
 * controller and touch 1 into Double, drives their Begin, Update and Up transitions, measures
 * pinch distance, and then points actualControllers at the touch set on mobile or the desktop set
 * elsewhere. Start must run first, because Init creates the two Controller objects that Update
 * writes into.
 */
using UnityEngine;

public class InputData : MonoBehaviour {
	/// <summary>
	/// One tracked pointer. The parent link lets Begin and Up set or clear beganOnUI on the shared
	/// Controllers set.
	/// </summary>
	[System.Serializable]
	public class Controllers {
		[System.Serializable]
		public class Controller {
			public Controllers parent;
			public Phases phase;
			public Vector2 deltaPosition;
			public Vector2 position;
			public Vector2 firstPosition;
			Vector2 lastPosition;
			int id;
			public bool locked;
			public bool moved;
			/// <summary>
			/// When false, Update computes deltaPosition itself from the change in position; when
			/// true, the caller-supplied delta is kept.
			/// </summary>
			[SerializeField]
			bool isTouch;
	
			/// <summary>
			/// The pointer id is also used as the index for the UI hit tests in Begin and isOnUI.
			/// </summary>
			public Controller(Controllers  intalizator,int pointer_id){
				parent=intalizator;
				id=pointer_id;
			}
			/// <summary>
			/// True if the default pointer is over a UI object, or, while touches exist, if the
			/// touch at this controller's index is.
			/// </summary>
			public bool isOnUI
			{
				get
				{
					if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() )
						return true;

					if( (UnityEngine.Input.touchCount > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touches[id].fingerId)))
					{
						return true;
					}
						return false;
				}}
			/// <summary>
			/// Marks the pointer as moving and latches moved once the per-frame delta is large
			/// enough. For example, a delta of (0.05, 0.06) sums to 0.11, which passes the 0.1
			/// threshold and sets moved.
			/// </summary>
			public void Update()
			{
				if(!isTouch){
				deltaPosition=position - lastPosition;
				lastPosition=position;
				}
				phase=Phases.moving;
				// Once moved is set, only Begin clears it, so a drag cannot turn back into a
				// click.
				if(!moved)
					if(Mathf.Abs(deltaPosition.x) + Mathf.Abs(deltaPosition.y)>0.1f)
					{
						moved=true;
					}
				
			}
			/// <summary>
			/// Zeroes the delta so consumers see no motion on the release frame. Only pointer 0
			/// clears the shared beganOnUI flag.
			/// </summary>
			public void Up(){
				phase=Phases.ended;
				deltaPosition=Vector3.zero;
				if(id==0)
					parent.beganOnUI=false;
			}
			/// <summary>
			/// Resets per-gesture state. The position must already be assigned for this frame,
			/// because it becomes the start point for both the next delta and firstPosition.
			/// </summary>
			public void Begin(){
				phase=Phases.began;
				moved=false;
				deltaPosition=Vector2.zero;
				lastPosition=position;
				firstPosition=position;
				if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(id))
					parent.beganOnUI=true;
			}

		}
		/// <summary>
		/// Single is pointer index 0 and Double is pointer index 1. Both stay null until Init runs.
		/// </summary>
		public Controller Single;
		public Controller Double;
		
		/// <summary>
		/// Touch set: change in the distance between two fingers since the last frame. Desktop set:
		/// the raw mouse-wheel axis.
		/// </summary>
		public float deltaScroll=0;
		public float lastScroll=0;
		public float firstScroll=0;
		public float rotate=0f;
		/// <summary>
		/// Set on the frame a single touch ends without having moved. It is cleared on any frame
		/// that does not have exactly one touch.
		/// </summary>
		public bool singleClick=false;
		/// <summary>
		/// Marks that the current gesture started over UI, so consumers can ignore it.
		/// </summary>
		public bool beganOnUI=false;

		public void Init(){
			Single=new Controller(this,0);
			Double=new Controller(this,1);
		}
	}
	public Controllers touchControllers=new Controllers();
	public Controllers desktopControllers=new Controllers();
	/// <summary>
	/// Reassigned every frame by Update, so it is null until the first Update has run.
	/// </summary>
	public Controllers actualControllers;
	/// <summary>
	/// Scales input so that movement feels the same across screen densities. Start sets it to 400
	/// divided by the screen dpi.
	/// </summary>
	private float inputSens=1f;
	/// <summary>
	/// Example: at 200 dpi, inputSens is 2; with a multiplier of 0.5 the result is 2 * (0.5 * 2) =
	/// 2.
	/// </summary>
	public float touchSesivity{
		get{
			return inputSens*(Master.device.touchSensivityMutipler*2);
		}
	}
	void Start () {
		
		Master.input=this;
		if(Input.gyro.enabled)
		{
			CalibrateGyroRotation(0f);
		}
		touchControllers.Init();
		desktopControllers.Init();

		// The saved multiplier replaces the device value before any sensitivity is read.
		if(PlayerPrefs.HasKey("touchSensivityMutipler"))
			Master.device.touchSensivityMutipler=PlayerPrefs.GetFloat("touchSensivityMutipler");

		inputSens=400f / Screen.dpi;
	}
	void LateUpdate () {

	}
	public Transform gyroRotaion;
	float outputAngleY;
	float calibratedAngleY;
	float intialAngleY;
	/// <summary>
	/// Creates a holder transform when none is assigned, so RotateGyroRotation always has a target.
	/// The angleY argument is not read.
	/// </summary>
	public void CalibrateGyroRotation(float angleY = 0f){
		if(gyroRotaion==null)
		{
			gyroRotaion= new GameObject().transform;
		}
		calibratedAngleY = outputAngleY-intialAngleY;
	}
	/// <summary>
	/// Copies the device attitude and then applies fixed rotations to re-orient it for the scene.
	/// </summary>
	void RotateGyroRotation(){
		if(gyroRotaion!=null)
		{
			gyroRotaion.rotation=Input.gyro.attitude;
			// The local Z turn must come before the world-space turn, because swapping the order
			// gives a different final rotation.
			gyroRotaion.Rotate(0f,0f,180f,Space.Self);
			gyroRotaion.Rotate(90f,180f,0f,Space.World);
		}
	}

	/// <summary>
	/// Pointer data is rebuilt from scratch each frame. A controller that is not backed by the
	/// current touch count is set to the disabled phase.
	/// </summary>
	void Update () {

		if(Input.gyro.enabled)
		{
			RotateGyroRotation();
		}

		desktopControllers.deltaScroll=Input.GetAxis("Mouse ScrollWheel");
		// Counts other than exactly one disable Single, so adding a second finger ends
		// single-finger handling for that frame.
		if(Input.touchCount==1)
		{
			touchControllers.Single.position=Input.GetTouch(0).position;
			touchControllers.Single.deltaPosition=Input.GetTouch(0).deltaPosition;
			if(Input.GetTouch(0).phase==TouchPhase.Began)
			{
				touchControllers.Single.Begin();
			}
			else if(Input.GetTouch(0).phase==TouchPhase.Ended)
			{
				touchControllers.Single.Up();
				// A release with no movement counts as a tap.
				if(!touchControllers.Single.moved)
				{
					touchControllers.singleClick=true;
				}
				touchControllers.beganOnUI=false;
			}
			else
			{
				touchControllers.Single.Update();
			}
		}else
		{
			touchControllers.Single.phase=Phases.disabled;
			touchControllers.singleClick=false;
		}
		if(Input.touchCount==2)
		{
			
			touchControllers.Double.position=Input.GetTouch(1).position;

			// Update runs before the phase check, so on Began and Ended frames its moving phase is
			// overwritten by Begin or Up.
			touchControllers.Double.Update();
			if(Input.GetTouch(1).phase==TouchPhase.Began)
				{
					touchControllers.Double.Begin();
					touchControllers.Double.locked=false;
					// Records the starting finger distance so the first pinch delta is measured
					// from here.
					touchControllers.lastScroll=Vector2.Distance( Input.GetTouch(0).position, Input.GetTouch(1).position );
					touchControllers.firstScroll=touchControllers.lastScroll;
				}
				else if(Input.GetTouch(1).phase==TouchPhase.Ended)
				{
					touchControllers.Double.Up();
				}else
				{
					// Example: fingers 100 pixels apart last frame and 120 now give a deltaScroll
					// of 20, and 120 is stored for the next frame.
					touchControllers.deltaScroll=Vector2.Distance( Input.GetTouch(0).position, Input.GetTouch(1).position ) - touchControllers.lastScroll ;

					touchControllers.lastScroll=Vector2.Distance( Input.GetTouch(0).position, Input.GetTouch(1).position );
				}


		}else
		{
			touchControllers.Double.phase=Phases.disabled;
			touchControllers.Double.deltaPosition=Vector3.zero;
		}

		// The choice depends on the platform, not on which device produced input.
		if(Application.isMobilePlatform)
		{
			actualControllers=touchControllers;
		}else
		{
			actualControllers=desktopControllers;
		}
	}
}
