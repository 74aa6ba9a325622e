/*
 * Orbits the main camera around the center of a cube of side `size` built from primitive cubes,
 * turning it in fixed steps on axis input. Start sets up the camera, picks the orbit radius from
 * `posPolR` by size and creates the cubes on the outer shell only. LateUpdate first applies any
 * queued `nextMode`, then runs the current mode. IDLE reads the axes and queues KEY; KEY
 * interpolates the polar coordinates over `rotTime` and queues IDLE again. SetPos turns `posPol`
 * (radius, polar angle, azimuth in degrees) into a position and aims the camera at `target`.
 */
using UnityEngine;

public class PressEvent : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){ animator.Play("Disabled"); }
}

public class CameraMove : MonoBehaviour {
	
	enum MODE{ NONE = -1, WAIT, IDLE, KEY, NUM, }
	
	float timer = 0;
	
	//座標情報
	Vector3 posPol = new Vector3 (15, 60, 225);
	/// <summary>
	/// Orbit radius per puzzle size, indexed by size-2, so size must lie between 2 and 5.
	/// </summary>
	float[] posPolR = {10, 15, 19, 23};
	Vector3 target = Vector3.zero;
	
	[SerializeField]int size = 3;
	
	//動作に関する情報
	MODE mode = MODE.NONE;
	MODE nextMode = MODE.NONE;
	Vector2 keyInfo = Vector2.zero;
	Vector3 start = Vector3.zero;
	Vector3 goal  = Vector3.zero;
	float rotTime = 0.3f;
	
	// Use this for initialization
	void Start () {
		UnityEngine.Camera cam = UnityEngine.Camera.main;
		cam.fieldOfView = 30;
		cam.nearClipPlane = 0.3f;
		cam.farClipPlane = 1000;
		cam.orthographic = false;
		
		target = Vector3.one * (size-1) * 0.5f;
		
		posPol.x = posPolR [size-2];
		SetPos ();
		
		nextMode = MODE.IDLE;
		
		
		for(int x=0; x<size; x++){
			for(int y=0; y<size; y++){
				for(int z=0; z<size; z++){
					bool isCube = true;
					// Only positions on the outer shell get a cube; for size 3 that is 26 of the
					// 27 positions.
					if(x == 0){} else if(x==size-1){} else if(y==0){} else if(y == size-1){} else if(z == 0){} else if(z == size-1){} else isCube = false;
					if(isCube){
						GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
						cube.transform.position = new Vector3(x, y, z);
					}
				}
			}
		}
		
	}
	
	void LateUpdate () {
		timer += Time.deltaTime;
		// A queued mode is applied at the start of the frame, and the timer is reset so a KEY move
		// interpolates from zero.
		if(nextMode != MODE.NONE){
			mode = nextMode;
			nextMode = MODE.NONE;
			timer = 0;
			switch(mode) {
			case MODE.IDLE:
				break;
			case MODE.KEY:
				start = posPol;
				goal = start;
				// Positive vertical input lowers the polar angle by 30 degrees, which raises the
				// camera because its height is radius times cos of that angle. Horizontal input
				// turns the azimuth by 45 degrees.
				if(keyInfo.y > 0){ goal.y -= 30; }
				else if(keyInfo.y < 0){ goal.y += 30; }
				if(keyInfo.x > 0){ goal.z += 45; }
				else if(keyInfo.x < 0){ goal.z -= 45; }
				goal.x = Mathf.RoundToInt(goal.x);
				goal.z = Mathf.RoundToInt(goal.z);
				break;
			}
		}
		
		switch(mode) {
		case MODE.IDLE:
			keyInfo.x = Input.GetAxisRaw("Horizontal");
			keyInfo.y = Input.GetAxisRaw("Vertical");
			if(keyInfo.magnitude > 0.3f){ nextMode = MODE.KEY; }
			break;
		case MODE.KEY:
			float ratio = 0;
			if(rotTime <= 0){ ratio = 1; }
			else{
				ratio = timer / rotTime;
				ratio = Mathf.Clamp01(ratio);
			}
			if(ratio < 1.0f){
				posPol = Vector3.Lerp(start, goal, ratio);
			}else{
				posPol = goal;
				nextMode = MODE.IDLE;
			}
			SetPos();
			break;
		}
		
	}
	
	void SetPos(){
		// The clamp keeps the camera between 30 and 150 degrees from straight up. Repeat wraps the
		// azimuth into 0..360, so 405 becomes 45.
		posPol.y = Mathf.Clamp(posPol.y, 30, 150);
		posPol.z = Mathf.Repeat(posPol.z, 360);
		
		Vector3 poc = Vector3.zero;
		float sita = Mathf.PI * posPol.y / 180;
		float phai = Mathf.PI * posPol.z / 180;
		
		poc.x = posPol.x * Mathf.Sin(sita) * Mathf.Cos(phai);
		poc.z = posPol.x * Mathf.Sin(sita) * Mathf.Sin(phai);
		poc.y = posPol.x * Mathf.Cos(sita);
		
		transform.position = target + poc;
		transform.LookAt(target);
		// The shift comes after LookAt, so it moves the camera down without changing where it
		// faces.
		transform.position -= Vector3.up * (size-1) * 0.5f;
	}
}
