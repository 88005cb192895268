using UnityEngine;

public class SinRotationAnimator : MonoBehaviour
{
	public float minAngle;
	public float maxAngle;
	public float rotationSpeed;
	
	//rapid access, sake of optimization
	private float start;
	private float range;
	
	[Range(0.0f, 360.0f)]
	public float startAngle;
	public bool randomStart = true;
	
	void Start()
	{
        //auxiliar constant for fast iteration
        range = maxAngle - minAngle;

        //set start angle
        if (randomStart) {
        	// Random.Range with ints returns 0..359, used directly as radians, unlike startAngle
        	// which is converted from degrees.
        	start = Random.Range(0, 360);            	
        } else {           	
            start = startAngle * Mathf.Deg2Rad;
        }
    }
	
	void Update()
	{	
		//- [0, 1] ->
		//	- 0.5f => mid
		//	- 1f => top
		//	- 0f => bottom
		start += rotationSpeed * Time.deltaTime;
		// Sine mapped to 0..1 sweeps between minAngle and maxAngle; rotationSpeed is in radians
		// per second of phase.
		transform.eulerAngles = new Vector3 (0f, 0f, minAngle + (Mathf.Sin (start) * 0.5f + 0.5f) * range);
	}		
}
