/*
 * A Unity camera controller that flies the camera with keyboard, scroll wheel, Space/Z and
 * two-finger touch drag. It turns the camera by one-finger touch or right mouse drag through
 * rotateCamera, or by gyroRotate messages. Both turn paths share angleH (yaw) and angleV (pitch),
 * which Start seeds from the current rotation.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class CameraController : MonoBehaviour
{
	private float moveSpeed ;
	private float pcAdjust ;
	private float aimingSpeed ;
	private bool lockPosition ;
	private bool allowRotate ;
	private float angleH ;
	private float angleV ;
	private float maxVerticalAngle ;
	private float minVerticalAngle ;
	public GUIText fpsDisplay;
	private float rx_tmp;
	private float ry_tmp;
	private float rz_tmp;
	private float gyroSmoothValue ;
	private float maxGyroVerticalAngle ;
	private float minGyroVerticalAngle ;

	
	public CameraController()
	{
		moveSpeed = 1f;
		pcAdjust = 3;
		aimingSpeed = 80.0f;
		allowRotate = true;
		maxVerticalAngle = 90.0f;
		minVerticalAngle = -90.0f;
		gyroSmoothValue = 0.8f;
		maxGyroVerticalAngle = 90.0f;
		minGyroVerticalAngle = -90.0f;
	}
	
	public virtual void Start ()
	{
		Vector3 rotation = transform.rotation.eulerAngles ;
		// Euler x comes back in 0..360, so values above 180 become negative. For example, 350
		// becomes -10, and angleV is 10. The sign flip matches the -angleV used when rebuilding
		// the rotation.
		angleV = - ( rotation.x > 180 ? rotation.x - 360 : rotation.x ) ;
		angleH = rotation.y ;
	}
	
	public virtual void Update ()
	{
		// When allowRotate is false this skips all of Update, including movement and the FPS text.
		if ( ! allowRotate ) return ;
		float x = Input.GetAxis("Horizontal") * Time.deltaTime * moveSpeed * pcAdjust ;
		float z = Input.GetAxis("Vertical") * Time.deltaTime * moveSpeed * pcAdjust ;
		transform.Translate( x, 0.0f, z ) ;
		transform.Translate( 0.0f, 0.0f, Input.GetAxis("Mouse ScrollWheel") * moveSpeed * 0.25f ) ;
		// The zero check avoids dividing by zero. A deltaTime of 0.02 shows 50.
		if ( fpsDisplay && 0 != Time.deltaTime ) fpsDisplay.text = RuntimeServices.op_Addition("FPS: ", 1 / Time.deltaTime) ;
		if ( ! lockPosition && 2 == Input.touchCount )
		{
			Touch touch = Input.GetTouch (0) ;
			Touch touch2 = Input.GetTouch (1) ;
			if ( TouchPhase.Moved == touch.phase && TouchPhase.Moved == touch2.phase )
			{
				Vector2 delta = touch.deltaPosition ;
				Vector2 delta2 = touch2.deltaPosition ;
				// Summing both fingers' deltas doubles a parallel drag and cancels opposite
				// motion.
				Vector2 movement = delta + delta2 ;
				transform.Translate( movement.x * moveSpeed * Time.deltaTime, 0.0f, movement.y * moveSpeed *
				                    Time.deltaTime ) ;
			}
		}
		else if ( 1 == Input.touchCount )
		{
			if ( TouchPhase.Moved == Input.GetTouch(0).phase ) rotateCamera () ;
		}
		else if ( Input.GetMouseButton(1) ) rotateCamera () ;
		if ( Input.GetKey(KeyCode.Space) ) transform.Translate( 0.0f, Time.deltaTime * moveSpeed * pcAdjust, 0.0f ) ;
		if ( Input.GetKey(KeyCode.Z) ) transform.Translate( 0.0f, -Time.deltaTime * moveSpeed * pcAdjust, 0.0f ) ;
	}
	
	public virtual void rotateCamera ()
	{
		// Clamping the axis to ±1 caps turning at aimingSpeed, which is 80 degrees per second.
		angleH += Mathf.Clamp(Input.GetAxis ("Mouse X"), -1, 1) * aimingSpeed * Time.deltaTime ;
		angleV += Mathf.Clamp(Input.GetAxis ("Mouse Y"), -1, 1) * aimingSpeed * Time.deltaTime ;
		angleV = Mathf.Clamp (angleV, minVerticalAngle, maxVerticalAngle) ;
		Quaternion camYRotation = Quaternion.Euler (-angleV, angleH, 0) ;
		transform.rotation = camYRotation ;
	}
	
	public virtual void gyroRotate ( string gyroMsg )
	{
		// Expects at least two comma-separated numbers. Invariant culture means the decimal point
		// is always '.'.
		string[] gyroResults = gyroMsg.Split (new char[] {
			","[0]
		}) ;
		float newRx = float.Parse ( gyroResults[0], System.Globalization.CultureInfo.InvariantCulture ) ;
		float newRy = float.Parse ( gyroResults[1], System.Globalization.CultureInfo.InvariantCulture ) ;
		// This is exponential smoothing. With 0.8, a new value of 1 over an old value of 0 gives
		// 0.8.
		rx_tmp = newRx*gyroSmoothValue + rx_tmp*(1-gyroSmoothValue) ;
		ry_tmp = newRy*gyroSmoothValue + ry_tmp*(1-gyroSmoothValue) ;
		angleH += rx_tmp * aimingSpeed * Time.deltaTime ;
		angleV += ry_tmp * aimingSpeed * Time.deltaTime ;		
		angleV = Mathf.Clamp (angleV, minGyroVerticalAngle, maxGyroVerticalAngle) ;
		Quaternion camYRotation = Quaternion.Euler (-angleV, angleH, 0) ;
		transform.rotation = camYRotation ;
	}
	public virtual void Main()
	{
	}
}
