/*
 * Runs the scene editor. On touch-down a single touch is put into one input mode: swipe the prop
 * icon bar, select a prop, or rotate the scene. A selected prop later becomes a drag once the
 * touch moves far enough, and later move and release events act on the current mode. Swiping an
 * icon above a height threshold spawns that prop under the finger. Dragging a prop low on the
 * screen deletes it, and dropping it near the barbie or another scene child also removes it. The
 * scene root stays alive across scene loads through Registry.currentScene, and twist and
 * double-tap gestures rotate a selected prop or reset the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneCtrl : MonoBehaviour
{
	/// <summary>
	/// Touch-down picks this mode. Move and release events act only on it until it returns to None.
	/// </summary>
	private enum InputType: int
	{
		None = 0,
		SwipeIcon,
		SelectProp,
		DragProp,
		RotateScene
	}
	
	private const float ICON_BAR_SWIPE_FACTOR = 1.0F;
	/// <summary>
	/// Icons per page. It is also the paging step and the page offset for each selected barbie.
	/// </summary>
	private const int VISIBLE_ICONS = 3;
	
	//sound effects
	public AudioClip spawnObject;
	public AudioClip dropObject;
	public AudioClip destroyObject;
	public AudioClip rotateObject;
	public AudioClip customizeBarbie;
	
	public List<GameObject> propsPrefabs;
	/// <summary>
	/// Screen pixels a touch on a selected prop must travel before it becomes a drag.
	/// </summary>
	public float moveObjectTolerance;

	private AudioSource audioSource;
	private InputType detectedInputType;
	
	private Vector3 lastTouchPosition;
	/// <summary>
	/// Last ground point found under the finger. It is kept when a ray misses, so the prop holds
	/// still.
	/// </summary>
	private Vector3 lastValidPropPosition;
	private GameObject currentlySelectedObject;
	private int selectedIconIndex;
	/// <summary>
	/// Bar slot, zero or negative. The bar's x is slot * 150 - 150.
	/// </summary>
	private int lastSnapPosition;
	
	private GameObject currentProp;
	private Material holdOriginalPropMaterial;
	/// <summary>
	/// Counted from tagged props at Start, raised on spawn and lowered on removal. Spawning stops
	/// at AppSettings.MAX_OBJECT_ON_SCENE.
	/// </summary>
	private int sceneObjectCount;
	private bool twistRotationDetected;
	
	private GameObject guiCamera;
	private GameObject iconsBarRoot;
	private GameObject sceneRoot;
	private GameObject barbieModelRoot;

	//customization constants
	private float swipeToDragThreshold;
	/// <summary>
	/// Screen y grows upward, so these thresholds are heights measured from the bottom edge.
	/// </summary>
	private float dragToTrashThreshold;
	private int raycastMask;
	/// <summary>
	/// Per-frame phase flags for a single touch. When the touch count is not one, a touch that was
	/// down or moving becomes an up, so the current mode is still released.
	/// </summary>
	private bool oneTouchDown;
	private bool oneTouchContinue;
	private bool oneTouchUp;
	private Vector2 touchPosition;

	void Awake ()
	{
		// Limits the ground raycast to the SceneGround layer.
		raycastMask = 1 << LayerMask.NameToLayer ("SceneGround");
		guiCamera = GameObject.FindGameObjectWithTag ("GUICamera");
		iconsBarRoot = GameObject.Find ("PropRoot");
		sceneRoot = Registry.currentScene;
		audioSource = gameObject.GetComponent<AudioSource> ();
		
		// With no scene in Registry, a new root is built, kept across loads and stored back in
		// Registry. Either way, the root sits at z -120.
		if (sceneRoot == null) {		
			Debug.Log ("[EDITOR] Missing scene root: create from scratch.");		
			sceneRoot = new GameObject ("SceneRoot");
			sceneRoot.tag = "CustomScene";
			DontDestroyOnLoad (sceneRoot);
			sceneRoot.transform.position = new Vector3 (0f, 0f, -120f);		
			Registry.currentScene = sceneRoot;		
		} else {		
			sceneRoot.SetActive (true);
			sceneRoot.transform.localScale = Vector3.one;
			sceneRoot.transform.position = new Vector3 (0f, 0f, -120f);		
		}
	
		// On a 1000-pixel-high screen, swiping above 160 spawns a prop and dragging below 140
		// trashes it.
		swipeToDragThreshold = Screen.height * 0.16f;
		dragToTrashThreshold = Screen.height * 0.14f;
	}

	void Start ()
	{
		//destroy clones (only get first)
		//get barbie root	
		GameObject[] barbieRoots = GameObject.FindGameObjectsWithTag ("BarbieModel");		
		// Only the first match is kept. The others are destroyed at once, so later tag lookups see
		// a single barbie. At least one tagged barbie must exist.
		for (int i = 1; i < barbieRoots.Length; i ++) {
			Debug.Log ("[EDITOR] Destroyed barbie clone #" + (i + 1));
			DestroyImmediate (barbieRoots[i]);
		}
		barbieModelRoot = barbieRoots[0];
		
		//scene items	
		sceneObjectCount = GameObject.FindGameObjectsWithTag ("Props").Length;
		detectedInputType = InputType.None;
		lastValidPropPosition = Vector3.zero;
		currentlySelectedObject = null;
		selectedIconIndex = -1;
		currentProp = null;
		twistRotationDetected = false;
		
		barbieModelRoot.GetComponent<BarbieCtrl> ().PlayIdle ();
		
		// Each barbie opens the bar on its own page. For barbie 2 the slot is -6, so the bar's x
		// is -6 * 150 - 150 = -1050.
		lastSnapPosition = -Registry.selectedBarbie * VISIBLE_ICONS;
		iconsBarRoot.transform.localPosition = new Vector3 (lastSnapPosition * 150F - 150, 70f, 0f);
		
		//audio
		audioSource.volume = Registry.soundVolume;
	}
	
	void Update ()
	{	
		if (Input.GetKeyDown (KeyCode.Escape)) {
			GoToJobSelection ();
		}
		
		if (Input.touchCount == 1) {
			oneTouchDown = Input.touches [0].phase == TouchPhase.Began;
			oneTouchContinue = Input.touches [0].phase == TouchPhase.Moved;
			oneTouchUp = Input.touches [0].phase == TouchPhase.Ended || Input.touches [0].phase == TouchPhase.Canceled;
			touchPosition = Input.touches [0].position;
     
		} else {
      		// touchPosition keeps its last value here, so the release case still sees where the
      		// finger was.
      		oneTouchUp = oneTouchDown || oneTouchContinue;
      		oneTouchDown = false;
      		oneTouchContinue = false;
		}
		
		if (oneTouchDown) {
			//hit
			RaycastHit hit;
			// The GUI camera is tested first. The scene ray is used only when no GUI collider is
			// hit.
			Ray iconsCast = guiCamera.camera.ScreenPointToRay (touchPosition);
			Ray propCast = Camera.main.ScreenPointToRay (touchPosition);
			
			//release not selected prop
			detectedInputType = InputType.None;
			
			//hit icon?
			if (Physics.Raycast (iconsCast, out hit, Mathf.Infinity)) {
				
				if (hit.collider.gameObject.tag == "Icons") {
					//get icon index
					string objName = hit.collider.gameObject.name;
					// The index is the number after the first underscore in the icon's name, so a
					// name ending "_4" gives 4.
					selectedIconIndex = int.Parse (objName.Substring (objName.IndexOf ("_") + 1));
					
					//filter unreachable/unloaded index
					if (selectedIconIndex + lastSnapPosition >= 0 && selectedIconIndex + lastSnapPosition < VISIBLE_ICONS) {
						// Only icons on the visible page start a swipe. At slot -3, icons 3 to 5
						// pass because they map to 0..2.
						detectedInputType = InputType.SwipeIcon;					
						lastTouchPosition = touchPosition;
					} else {
						//NOTHING: wait for release
					}
				} else {
					//hit, but not an icon!
				}
				
				//make currently seleceted element unselected
				if (currentlySelectedObject != null) {
					// Any GUI hit, whether an icon or not, clears the current selection.
					MakeObjectUnselected (currentlySelectedObject);
					currentlySelectedObject = null;
				}
			} else {
				//missed!
				GameObject itemToSelect = null;
				
				//either an already instantiated prop or the scene
				if (Physics.Raycast (propCast, out hit, Mathf.Infinity)) {
					// Touching the ground starts no mode, and the selection stays as it was.
					if (hit.collider.gameObject.tag == "SceneGround") {
						// nothing: wait for release
					} else if (hit.collider.gameObject.tag == "BarbieModel") {
						// A tap on the barbie cycles her customization and makes her the
						// selection. The highlight helpers skip her.
						itemToSelect = hit.collider.gameObject;
						//customize barbieee:
						barbieModelRoot.GetComponent<BarbieCtrl> ().CycleCustomization ();
						PlaySoundEffect (customizeBarbie);
					} else if (hit.collider.gameObject.tag == "Props") {
						//select prop
						currentProp = hit.collider.gameObject;
						itemToSelect = hit.collider.gameObject;
						detectedInputType = InputType.SelectProp;
						lastTouchPosition = touchPosition;
					} else {
						//illegal prop hit.. rotate scene instead
						detectedInputType = InputType.RotateScene;
						// Any other tagged object hit by the scene ray starts a scene rotation.
						lastTouchPosition = touchPosition;
					}
				}
				
				// MakeObjectUnselected accepts null, so the first selection needs no separate
				// check.
				if (itemToSelect != null && itemToSelect != currentlySelectedObject) {
					MakeObjectUnselected (currentlySelectedObject);
					MakeObjectSelected (itemToSelect);
					currentlySelectedObject = itemToSelect;
				}
			}
			
		} else if (oneTouchUp) {
			switch (detectedInputType) {
			case InputType.SelectProp:
			case InputType.RotateScene:
	
				//release these inputs
				detectedInputType = InputType.None;
				break;
					
			// Dropping checks for overlap before restoring the solid, selected look.
			case InputType.DragProp:
				//drop prop
				DropPropOnStage ();
			
				MakeObjectOpaque (currentProp);
				MakeObjectSelected (currentProp);
				detectedInputType = InputType.None;
				break;
			

			case InputType.SwipeIcon:
   				//snap bar to center
				SnapIconBarToPosition ();
     			// Snapping uses the bar's current x, so a partial swipe settles on the nearest
     			// slot.
     			detectedInputType = InputType.None;
				break;
			}
   		} else if (oneTouchContinue) { 
			switch (detectedInputType) {
			case InputType.SelectProp:
				//slide prop to opposite direction:
				if (Vector3.Distance (touchPosition, lastTouchPosition) > moveObjectTolerance) {
					//start moving prop on stage again
					MakeObjectUnselected (currentProp);
					// The prop leaves the highlight and takes the draggable look for the drag.
					MakeObjectTransparent (currentProp);
					detectedInputType = InputType.DragProp;

				} 
				break;
			
			case InputType.DragProp:
				//check
				if (touchPosition.y < dragToTrashThreshold) {
					//remove prop from stage
					RemovePropFromStage ();
					// Trashing ends the mode here, so the later release does nothing more.
					detectedInputType = InputType.None;
				} else {
					// The lookup also updates lastValidPropPosition, and DragProp eases the prop
					// toward it.
					lastValidPropPosition = GetCurrentPropPositionOnScene (touchPosition);
					DragProp (lastValidPropPosition);
				}
				break;
				
			case InputType.SwipeIcon:
				//move icon bar with finger
				//open position: touch is at the threshold or higher
				if (touchPosition.y > swipeToDragThreshold) {
					//snap bar back to center
					SnapIconBarToPosition ();
		
					// The prop spawns at the ground point under the finger. If the count is at its
					// limit, currentProp is null and the gesture ends.
					lastValidPropPosition = GetCurrentPropPositionOnScene (touchPosition);
					InstantiateProp (selectedIconIndex);
						
					//drag prop
					if (currentProp != null) {
						detectedInputType = InputType.DragProp;
						currentlySelectedObject = currentProp;
						MakeObjectTransparent (currentProp);
					} else {
						detectedInputType = InputType.None;
					}
				} else {
					MoveIconBar (touchPosition);
				}
				break;
			
			case InputType.RotateScene:	
				// A full screen-width swipe turns 720 degrees. Moving left by a quarter of the
				// width gives +180.
				float deltaX = (lastTouchPosition.x - touchPosition.x) / Screen.width * 720f;
				lastTouchPosition = touchPosition;
				// The scene and the barbie turn by the same angle, so they stay lined up.
				sceneRoot.transform.Rotate (0f, deltaX, 0f);
				barbieModelRoot.transform.Rotate (0f, deltaX, 0f);
				PlaySoundEffect (rotateObject);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the ground hit, or the previous valid point when the ray misses the ground, and it
	/// stores the result in the field itself.
	/// </summary>
	private Vector3 GetCurrentPropPositionOnScene (Vector2 touch)
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (touch);
		
		//not optimized, but safe and quick
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, raycastMask)) {
			
			if (hit.collider.gameObject.tag == "SceneGround") {
				lastValidPropPosition = hit.point;
			}	
		}
		
		return lastValidPropPosition;
	}
	
	private void MoveIconBar (Vector2 touch)
	{
		// The bar follows the finger sideways from its last snapped slot.
		float offset = (touch.x - lastTouchPosition.x) * ICON_BAR_SWIPE_FACTOR;
		// The offset is measured from where the swipe began. Dragging 90 pixels right from slot 0
		// puts x at -60.
		iconsBarRoot.transform.localPosition = new Vector3 (lastSnapPosition * 150F - 150 + offset, 70f, 0f);
	}
	
	/// <summary>
	/// At x = -500, (-500 + 150) / 150 = -2.33, which rounds to slot -2.
	/// </summary>
	private void SnapIconBarToPosition (int iconOffset = 0)
	{	
		// Nearest whole slot to where the bar stands, plus the offset given.
		SnapIconBarTo (Mathf.RoundToInt ((iconsBarRoot.transform.localPosition.x + 150f) / 150f) + iconOffset);
	}
	
	public void SnapIconBarToNext ()
	{
		// Lower slots bring later icons into view, so going to the next page subtracts a page.
		SnapIconBarTo (lastSnapPosition - VISIBLE_ICONS);
	}
		
	public void SnapIconBarToPrevious ()
	{
		SnapIconBarTo (lastSnapPosition + VISIBLE_ICONS);
	}
	
	/// <summary>
	/// With 8 prefabs, slots run from -5 to 0. Going to the next page from -3 gives -6, which
	/// clamps to -5.
	/// </summary>
	private void SnapIconBarTo (int position)
	{
		// Slot 0 shows the first VISIBLE_ICONS icons; the bar never leaves the list of props.
		lastSnapPosition = Mathf.Clamp (position, VISIBLE_ICONS - propsPrefabs.Count, 0);
		iconsBarRoot.transform.localPosition = new Vector3 (lastSnapPosition * 150F - 150, 70f, 0f);
	}
				
	
	//	INSTANTIATE, SELECT, SNAP TO POSITION and MOVE PROP:	
	private void InstantiateProp (int index)
	{
		//limit scene objects
		if (sceneObjectCount < AppSettings.MAX_OBJECT_ON_SCENE) {
			// The icon index is also the prefab index.
			currentProp = Instantiate (propsPrefabs [index]) as GameObject;
			currentProp.transform.position = lastValidPropPosition;
			// The position is set before parenting, and Unity keeps world position when a parent
			// is set, so the prop stays under the finger.
			currentProp.transform.parent = sceneRoot.transform;
			sceneObjectCount ++;
			
			PlaySoundEffect (spawnObject);
		} else {
			currentProp = null;	
		}
	}
	
	private void DragProp (Vector3 delta)
	{
		// The prop moves a quarter of the remaining gap each frame, so a gap of 100 units shrinks
		// to 75, then 56.25.
		currentProp.transform.position = Vector3.Lerp (currentProp.transform.position, 
		                                               lastValidPropPosition, 
		                                               0.25f);

		// The look is chosen again every frame, so the warning appears and clears as the prop
		// moves.
		if (IsColliding ()) { 
			currentProp.GetComponent<PropDataCtrl> ().MakeDraggableWrongPosition ();
		} else {
			currentProp.GetComponent<PropDataCtrl> ().MakeDraggable ();
		}
	}
	
	private bool IsColliding ()
	{
		// Height is ignored, and distances are measured on the XZ plane. Anything within 50 units
		// of the barbie counts as a collision.
		Vector3 barbiePosFlat = new Vector3 (barbieModelRoot.transform.position.x, 0f, barbieModelRoot.transform.position.z);
		Vector3 propPosFlat = new Vector3 (currentProp.transform.position.x, 0f, currentProp.transform.position.z);
		if (Vector3.Distance (barbiePosFlat, propPosFlat) < 50f) {
			return true;
		}
			
		// Every other child of the scene root is tested with the same 50-unit radius, whatever it
		// is.
		for (int i = 0; i < sceneRoot.transform.childCount; i ++) {
			GameObject child = sceneRoot.transform.GetChild (i).gameObject;
			if (child != currentProp) {
				Vector3 childPosFlat = new Vector3 (child.transform.position.x, 0f, child.transform.position.z);
				if (Vector3.Distance (childPosFlat, propPosFlat) < 50f) {
					return true;
				}
			}
		}
				
		return false;
	}
	
	private void DropPropOnStage ()
	{	
		// remove item if colliding
		if (IsColliding ()) {
			// An overlapping drop deletes the prop instead of placing it.
			RemovePropFromStage ();
		} else {		
			PlaySoundEffect (dropObject);
		}	
	}
	
	private void RemovePropFromStage ()
	{
		// Keeps the spawn limit in step with destroyed props.
		sceneObjectCount --;
		DestroyObject (currentProp);
		PlaySoundEffect (destroyObject);
	} 
	
	//	UNSELECTING, SELECTING:
	private void MakeObjectSelected (GameObject o)
	{
		// The barbie has no PropDataCtrl, so she is skipped. Any other object passed here needs
		// one.
		if (o != null && o.tag != "BarbieModel") {
			o.GetComponent<PropDataCtrl> ().MakeHighlighted ();
		}
	}
	
	private void MakeObjectUnselected (GameObject o)
	{
		if (o != null && o.tag != "BarbieModel") {		
			o.GetComponent<PropDataCtrl> ().MakeSolid ();
		}
	}
	
	private void MakeObjectTransparent (GameObject o)
	{
		if (o != null && o.tag != "BarbieModel") {
			o.GetComponent<PropDataCtrl> ().MakeDraggable ();
		}
	}
	
	private void MakeObjectOpaque (GameObject o)
	{
		if (o != null && o.tag != "BarbieModel") {		
			o.GetComponent<PropDataCtrl> ().MakeSolid ();
		}
	}
	
	//	INPUT ADDITIONAL FUNCTIONS
	public void ResetViewPoint ()
	{	
		// This runs only while the root has no iTween component, so a repeat double-tap during the
		// 0.25 s turn is ignored.
		if (sceneRoot.GetComponent<iTween> () == null) {
			iTween.RotateTo (sceneRoot,		
				iTween.Hash ("y", 0, "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
			// The barbie returns to local y 180 while the scene returns to 0.
			iTween.RotateTo (barbieModelRoot,		
				iTween.Hash ("y", 180, "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
		}
	}
	
	public void GoToARView ()
	{	
		Application.LoadLevel ("ARView");
	}

	public void GoToJobSelection ()
	{
		Debug.Log ("[BACK]");
		// The Registry link is cleared before the root is destroyed, so the next Awake builds a
		// fresh scene.
		Registry.currentScene = null;
		DestroyObject (sceneRoot);		
		Application.LoadLevel ("JobSelection");
	}
	
	private void OnTwist (TwistGesture gesture)
	{
		// Twists act only when something is selected, and only objects tagged Props actually
		// rotate.
		if (currentlySelectedObject != null) {
			switch (gesture.Phase) {
			case ContinuousGesturePhase.Started:
				//detect rotation movement (only allowed within the specified bounds)
				twistRotationDetected = true;
			break;
			
			case ContinuousGesturePhase.Updated: 			
				//rotate object
				if (twistRotationDetected && currentlySelectedObject.tag == "Props") {
					currentlySelectedObject.transform.Rotate (0f, gesture.DeltaRotation, 0f);
				
					PlaySoundEffect (rotateObject);
				}
			break;
			
			default: //Ended
				if (twistRotationDetected) {
					twistRotationDetected = false;
				}
			break;
			}
		}
	}
	
	private void OnDoubleTap (TapGesture gesture)
	{
		if (currentlySelectedObject != null && currentlySelectedObject.tag == "BarbieModel") {
			ResetViewPoint ();
		}
	}
	
	//	FX	
	private void PlaySoundEffect (AudioClip sound)
	{
		// Unassigned clips are skipped. Every clip shares one source, so a new sound cuts off the
		// one playing.
		if (sound) {
			audioSource.clip = sound;
			audioSource.Play ();	
		}
	}
}
