/*
 * Switches a prop between four looks held in child objects, and each Make method turns on exactly
 * one of them and hides the other three. The Solid child also has an animation that plays on
 * request. A two-value state keeps the animation from restarting until it has finished. Start
 * resets that state and shows the Solid look.
 */
using UnityEngine;

public class PropDataCtrl : MonoBehaviour
{
	private enum AnimState
	{
		IDLE,
		RUNNING,		
	}
	
	private GameObject solid;
	private GameObject draggable;
	private GameObject wrongPosition;
	private GameObject highlighted;
		
	private Animation myAnimation;
	private AnimState animState;
	
	void Awake ()
	{
		solid = transform.FindChild ("Solid").gameObject;
		draggable = transform.FindChild ("Draggable").gameObject;
		wrongPosition = transform.FindChild ("WrongPosition").gameObject;
		highlighted = transform.FindChild ("Highlight").gameObject;
		
		// Awake needs all four named children, and it needs an Animation component on the Solid
		// child.
		myAnimation = solid.GetComponent<Animation> ();
	}
	
	void Start ()
	{
		animState = AnimState.IDLE;
		MakeSolid ();
	}
	
	void Update ()
	{
		// RUNNING is cleared only while Solid is active. PlayAnimation also requires Solid to be
		// active, so any request made while another look is shown is dropped.
		if (solid.activeSelf) {
			switch (animState) {
			case AnimState.IDLE:
				break;
			case AnimState.RUNNING:
				if (!myAnimation.isPlaying) {
					animState = AnimState.IDLE;							
				}
				break;
			}
		}
	}
	
	public void PlayAnimation ()
	{
		// The IDLE check stops a second call from restarting an animation that is still playing.
		if (solid.activeSelf && animState == AnimState.IDLE) {
			myAnimation.Play ();
			animState = AnimState.RUNNING;
		}
	}
	
	public void MakeSolid ()
	{
		solid.SetActive (true);
		draggable.SetActive (false);
		wrongPosition.SetActive (false);	
		highlighted.SetActive (false);
	}
	
	public void MakeDraggable ()
	{
		solid.SetActive (false);
		draggable.SetActive (true);
		wrongPosition.SetActive (false);
		highlighted.SetActive (false);
	}
	
	public void MakeDraggableWrongPosition ()
	{
		solid.SetActive (false);
		draggable.SetActive (false);
		wrongPosition.SetActive (true);
		highlighted.SetActive (false);
	}
	
	public void MakeHighlighted ()
	{
		solid.SetActive (false);
		draggable.SetActive (false);
		wrongPosition.SetActive (false);
		highlighted.SetActive (true);	
	}
}
